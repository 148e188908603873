"""Installs pip into this interpreter from the wheels bundled with the interpreter (ensurepip's).

As get-pip does, pip is run from its own wheel to install itself. Package names and wheel files
given on the command line are not fetched: the interpreter's bundle is installed, which needs no
package index. Options given (e.g. --no-warn-script-location) are passed on to pip install.
"""
import ensurepip
import glob
import os
import sys

folders = [getattr(ensurepip, '_WHEEL_PKG_DIR', None), os.path.join(os.path.dirname(ensurepip.__file__), '_bundled')]
wheels = sorted(w for d in folders if d for w in glob.glob(os.path.join(d, '*.whl')))
pip_wheel = next(w for w in wheels if os.path.basename(w).startswith('pip-'))
projects = sorted({os.path.basename(w).split('-')[0] for w in wheels})

sys.path.insert(0, pip_wheel)
from pip._internal.cli.main import main

options = [a for a in sys.argv[1:] if a.startswith('-') and a not in ('--no-index', '--no-deps')]
links = []
for d in sorted({os.path.dirname(w) for w in wheels}):
    links += ['--find-links', d]
sys.exit(main(['install', '--no-index', '--upgrade'] + links + options + projects))
