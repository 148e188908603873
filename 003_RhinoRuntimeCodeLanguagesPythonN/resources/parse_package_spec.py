# Parses pip argument text, package requirement specifiers (PEP 508) and package links into
# dictionaries for the host.
import os
import shlex

try:
    from packaging.requirements import Requirement
except ImportError:
    from pip._vendor.packaging.requirements import Requirement

_VALUE_OPTIONS = {'-i', '--index-url', '--extra-index-url', '-f', '--find-links', '-c', '--constraint',
                  '-r', '--requirement', '--trusted-host', '-t', '--target', '--prefix', '--root',
                  '--platform', '--python-version', '--implementation', '--abi'}
_EDITABLE = {'-e', '--editable'}
_VCS = ('git+', 'hg+', 'svn+', 'bzr+')


def _kind(text):
    if text.startswith(_VCS) or '://' in text:
        return 'link'
    if os.path.exists(text) or text.startswith(('.', '/', '\\', '~')) or (len(text) > 1 and text[1] == ':') \
            or text.endswith(('.whl', '.zip', '.tar.gz')):
        return 'path'
    return 'requirement'


def parse_pip_arguments(text):
    options = []
    arguments = []
    tokens = shlex.split(text, posix=os.name != 'nt')
    i = 0
    while i < len(tokens):
        token = tokens[i]
        if token in _EDITABLE and i + 1 < len(tokens):
            arguments.append({'kind': _kind(tokens[i + 1]), 'text': tokens[i + 1], 'editable': True})
            i += 2
            continue
        if token.startswith('-'):
            options.append(token)
            if token in _VALUE_OPTIONS and i + 1 < len(tokens):
                options.append(tokens[i + 1])
                i += 1
        else:
            arguments.append({'kind': _kind(token), 'text': token, 'editable': False})
        i += 1
    return {'options': options, 'arguments': arguments}


def parse_package_spec(text):
    req = Requirement(text)
    specifiers = [str(s) for s in req.specifier]
    version = None
    if len(specifiers) == 1 and specifiers[0].startswith('=='):
        version = specifiers[0][2:]
    return {
        'name': req.name,
        'version': version,
        'extras': sorted(req.extras),
        'specifiers': specifiers,
        'url': req.url,
        'marker': str(req.marker) if req.marker else None,
    }


def parse_package_link(text):
    vcs = None
    url = text
    commit = None
    name = None
    if '#' in url:
        url, fragment = url.split('#', 1)
        for part in fragment.split('&'):
            if part.startswith('egg='):
                name = part[4:]
    for prefix in _VCS:
        if url.startswith(prefix):
            vcs = prefix[:-1]
            url = url[len(prefix):]
            break
    if vcs and '@' in url.rsplit('/', 1)[-1]:
        url, commit = url.rsplit('@', 1)
    if name is None:
        last = url.rstrip('/').rsplit('/', 1)[-1]
        name = last[:-4] if last.endswith('.git') else last
    return {'name': name, 'vcs': vcs, 'url': url, 'commit': commit}
