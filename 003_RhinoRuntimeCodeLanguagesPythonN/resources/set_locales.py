# Sets the interpreter locale to __pylocale__ (e.g. "en_US" or "C"); the UTF-8 variant is tried
# when the plain name is not a locale of this machine.
import locale

try:
    locale.setlocale(locale.LC_ALL, __pylocale__)
except locale.Error:
    locale.setlocale(locale.LC_ALL, __pylocale__ + '.UTF-8')
