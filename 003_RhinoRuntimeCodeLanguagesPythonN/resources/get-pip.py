"""Installs pip into this interpreter from the interpreter's own bundled wheels (ensurepip).

Package names and wheel files given on the command line are not fetched: the bundle of this
interpreter is what gets installed, which needs no package index.
"""
import ensurepip
import sys

sys.exit(ensurepip._main(['--upgrade', '--default-pip']))
