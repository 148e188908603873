# Reloads the modules the engine loaded from outside the interpreter's own library and
# site-packages folders (script libraries).
import importlib
import sys
import sysconfig


def __pynet_reload_modules__():
    roots = tuple({p for k, p in sysconfig.get_paths().items() if k in ('stdlib', 'platstdlib', 'purelib', 'platlib')})
    roots += tuple(p for p in sys.path if p.endswith(('site-packages', 'dist-packages')))
    for name, module in list(sys.modules.items()):
        path = getattr(module, '__file__', None)
        if not path or name == '__main__' or path.startswith(roots):
            continue
        try:
            importlib.reload(module)
        except Exception:
            pass


__pynet_reload_modules__()
del __pynet_reload_modules__
