# Wraps locale.getlocale() so that a locale Python can not name gives (None, None) instead of
# raising ValueError.
import locale

__pynet_getlocale__ = locale.getlocale


def getlocale(category=locale.LC_CTYPE):
    try:
        return __pynet_getlocale__(category)
    except ValueError:
        return (None, None)


locale.getlocale = getlocale
