"""Builds cpython.zip, the runtime the language deploys, from this machine's CPython.

The code expects a runtime folder laid out as its bundled CPython: python.exe, the shared library
python{major}{minor}.dll and lib/. Here they are links into the machine's installation:
  python.exe                        -> the interpreter
  python{MAJOR}{MINOR}.dll          -> its shared library (libpython)
  lib/pythonX.Y/<every file>        -> the standard library, file by file (folders are real)
  local/lib/pythonX.Y/dist-packages -> ../../../lib/site-packages (where pip installs, as the code reads it)
Links are zip entries with the unix link mode, as Info-ZIP stores them.
usage: make_cpython_zip.py <python> <out.zip> <major> <minor>
"""
import os
import subprocess
import sys
import zipfile

python, out, major, minor = sys.argv[1], sys.argv[2], sys.argv[3], sys.argv[4]
info = subprocess.check_output([python, '-I', '-c',
    'import sys, sysconfig, os; v = sysconfig.get_config_var; '
    'print(os.path.realpath(sys.executable)); print(sysconfig.get_paths()["stdlib"]); '
    'print(os.path.join(v("LIBDIR"), v("INSTSONAME") or v("LDLIBRARY"))); print("%d.%d" % sys.version_info[:2])'],
    text=True).split('\n')
exe, stdlib, libpython, version = info[0], info[1], info[2], info[3]
if not os.path.exists(libpython):
    sys.exit('no shared libpython for %s (install libpython3-dev)' % python)

SKIP_DIRS = {'site-packages', 'dist-packages', '__pycache__', 'test', 'idlelib', 'tkinter', 'turtledemo'}
SKIP_FILES = {'EXTERNALLY-MANAGED'}


def link(zf, name, target):
    entry = zipfile.ZipInfo(name)
    entry.external_attr = (0o120777 << 16)
    entry.create_system = 3
    zf.writestr(entry, target)


def folder(zf, name):
    entry = zipfile.ZipInfo(name.rstrip('/') + '/')
    entry.external_attr = (0o40755 << 16) | 0x10
    entry.create_system = 3
    zf.writestr(entry, '')


os.makedirs(os.path.dirname(os.path.abspath(out)), exist_ok=True)
with zipfile.ZipFile(out, 'w', zipfile.ZIP_DEFLATED) as zf:
    link(zf, 'python.exe', exe)
    link(zf, 'python%s%s.dll' % (major, minor), os.path.realpath(libpython))
    folder(zf, 'lib/site-packages')
    base = 'lib/python%s' % version
    for root, dirs, files in os.walk(stdlib):
        dirs[:] = sorted(d for d in dirs if d not in SKIP_DIRS)
        rel = os.path.relpath(root, stdlib)
        here = base if rel == '.' else base + '/' + rel.replace(os.sep, '/')
        folder(zf, here)
        for f in sorted(files):
            if f not in SKIP_FILES:
                link(zf, here + '/' + f, os.path.join(root, f))
    link(zf, 'local/lib/python%s/dist-packages' % version, '../../../lib/site-packages')
