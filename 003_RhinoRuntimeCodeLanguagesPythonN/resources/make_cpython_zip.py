"""Builds cpython.zip, the runtime the language deploys, from this machine's CPython.

The code expects a runtime folder laid out as its bundled CPython: python.exe, the shared library
python{major}{minor}.dll and lib/. Here they are taken from the machine's installation:
  python.exe                        a copy of the interpreter (a real file, so that it finds its
                                    prefix, this folder, from where it is, as python -I does)
  python{MAJOR}{MINOR}.dll          -> its shared library (libpython)
  lib/pythonX.Y/<every file>        -> the standard library, file by file (folders are real)
  <purelib of the interpreter>      -> lib/site-packages (pip installs there; the code reads it there)
Links are zip entries with the unix link mode, as Info-ZIP stores them.
usage: make_cpython_zip.py <out.zip> <major> <minor> [python]
Without [python], a CPython <major>.<minor> of the machine is taken when there is one (the
system's, else a pyenv build), else the system's python3.
"""
import glob
import os
import subprocess
import sys
import zipfile

out, major, minor = sys.argv[1], sys.argv[2], sys.argv[3]
wanted = 'python%s.%s' % (major, minor)
candidates = sys.argv[4:] + ['/usr/bin/' + wanted] \
    + sorted(glob.glob(os.path.expanduser('~/.pyenv/versions/%s.%s*/bin/%s' % (major, minor, wanted)))) \
    + ['/usr/bin/python3', sys.executable]
python = next(c for c in candidates if os.path.exists(c))
print('cpython.zip from ' + python)
info = subprocess.check_output([python, '-I', '-c',
    'import sys, sysconfig, os; v = sysconfig.get_config_var; '
    'print(os.path.realpath(sys.executable)); print(sysconfig.get_paths()["stdlib"]); '
    'print(os.path.join(v("LIBDIR"), v("INSTSONAME") or v("LDLIBRARY"))); print("%d.%d" % sys.version_info[:2]); '
    'print(os.path.relpath(sysconfig.get_paths(vars={"base": "/P", "platbase": "/P", "installed_base": "/P", "installed_platbase": "/P"})["purelib"], "/P"))'],
    text=True).split('\n')
exe, stdlib, libpython, version, purelib = info[0], info[1], info[2], info[3], info[4]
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
    entry = zipfile.ZipInfo('python.exe')
    entry.external_attr = (0o100755 << 16)
    entry.create_system = 3
    entry.compress_type = zipfile.ZIP_DEFLATED
    with open(exe, 'rb') as f:
        zf.writestr(entry, f.read())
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
    link(zf, purelib, os.path.relpath('lib/site-packages', os.path.dirname(purelib)))
