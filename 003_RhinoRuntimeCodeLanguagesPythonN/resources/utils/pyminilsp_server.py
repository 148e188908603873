"""Minimal language server for the host's editor: one request per connection on the host's pipe.

A request is "VERB /path\n{json}\n\n"; the reply is JSON and the connection is closed after it.
  /diagnose     {"script", "paths", "params"} -> [{"filename", "lineno", "column", "code", "message"}]
  /autocomplete {"script", "position", "paths"} -> [{"name", ...}]
  /format       {"script"} -> {"changed": bool}
pyflakes, jedi and black are used when installed; otherwise syntax errors are reported, names
of the script, builtins and keywords are completed, and formatting changes nothing.
The pipe is the host's: \\\\.\\pipe\\<name> on Windows, a unix socket <tmp>/CoreFxPipe_<name> elsewhere.
The server ends when the host process (RHINOCODE_CPYTHON_PIPE_PROCESS_ID) ends.
"""
import builtins
import json
import keyword
import os
import re
import socket
import sys
import tempfile
import threading
import time

PIPE_NAME = 'rhinocode_pyminilsp_' + os.environ.get('RHINOCODE_CPYTHON_PIPE_PROCESS_ID', str(os.getppid()))


def _read(path):
    with open(path, encoding='utf-8') as f:
        return f.read()


def diagnose(request):
    path = request['script']
    source = _read(path)
    try:
        import pyflakes.api
        import pyflakes.reporter

        class Collect(pyflakes.reporter.Reporter):
            def __init__(self):
                self.items = []

            def unexpectedError(self, filename, msg):
                self.items.append({'filename': filename, 'lineno': 1, 'column': 1, 'code': 'E0001', 'message': str(msg)})

            def syntaxError(self, filename, msg, lineno, offset, text):
                self.items.append({'filename': filename, 'lineno': lineno, 'column': offset or 1, 'code': 'E0001', 'message': msg})

            def flake(self, message):
                text = message.message % message.message_args
                if any(text == "undefined name '%s'" % p for p in request.get('params', [])):
                    return
                self.items.append({'filename': message.filename, 'lineno': message.lineno, 'column': message.col + 1,
                                   'code': 'W:pyflakes', 'message': text})

        reporter = Collect()
        pyflakes.api.check(source, path, reporter)
        return reporter.items
    except ImportError:
        try:
            compile(source, path, 'exec')
            return []
        except SyntaxError as e:
            return [{'filename': path, 'lineno': e.lineno or 1, 'column': e.offset or 1, 'code': 'E0001', 'message': e.msg}]


def autocomplete(request):
    path = request['script']
    source = _read(path)
    position = request.get('position', len(source))
    try:
        import jedi
        prefix = source[:position]
        line = prefix.count('\n') + 1
        column = len(prefix) - (prefix.rfind('\n') + 1)
        return [{'name': c.name, 'full_name': c.full_name, 'module_name': c.module_name, 'complete': c.complete,
                 'description': c.description, 'docstring': '', 'type': c.type}
                for c in jedi.Script(source, path=path).complete(line, column)]
    except ImportError:
        word = re.search(r'[A-Za-z_][A-Za-z0-9_]*$', source[:position])
        word = word.group(0) if word else ''
        names = set(re.findall(r'[A-Za-z_][A-Za-z0-9_]*', source)) | set(dir(builtins)) | set(keyword.kwlist)
        names.discard(word)
        return [{'name': n} for n in sorted(names) if n.startswith(word)]


def format_(request):
    path = request['script']
    try:
        import black
        source = _read(path)
        try:
            formatted = black.format_str(source, mode=black.Mode())
        except black.NothingChanged:
            return {'changed': False}
        if formatted == source:
            return {'changed': False}
        with open(path, 'w', encoding='utf-8') as f:
            f.write(formatted)
        return {'changed': True}
    except ImportError:
        return {'changed': False}


HANDLERS = {'/diagnose': diagnose, '/autocomplete': autocomplete, '/format': format_}


def handle(data):
    head, _, payload = data.partition('\n')
    parts = head.split()
    handler = HANDLERS.get(parts[1] if len(parts) > 1 else '')
    if handler is None:
        return json.dumps({'error': 'unknown request ' + head})
    return json.dumps(handler(json.loads(payload or '{}')))


SOCKET_PATH = os.path.join(tempfile.gettempdir(), 'CoreFxPipe_' + PIPE_NAME)


def serve_unix():
    path = SOCKET_PATH
    if os.path.exists(path):
        os.unlink(path)
    server = socket.socket(socket.AF_UNIX, socket.SOCK_STREAM)
    server.bind(path)
    server.listen(4)
    while True:
        conn, _ = server.accept()
        with conn:
            data = b''
            while not data.endswith(b'\n\n'):
                chunk = conn.recv(65536)
                if not chunk:
                    break
                data += chunk
            try:
                reply = handle(data.decode('utf-8'))
            except Exception as e:
                reply = json.dumps({'error': str(e)})
            conn.sendall(reply.encode('utf-8'))


def serve_windows():
    raise NotImplementedError('named pipes on Windows need pywin32')


def watch_host():
    pid = int(os.environ.get('RHINOCODE_CPYTHON_PIPE_PROCESS_ID', '0') or 0)
    while pid:
        try:
            os.kill(pid, 0)
        except OSError:
            if os.name != 'nt' and os.path.exists(SOCKET_PATH):
                os.unlink(SOCKET_PATH)
            os._exit(0)
        time.sleep(1)


if __name__ == '__main__':
    threading.Thread(target=watch_host, daemon=True).start()
    serve_windows() if os.name == 'nt' else serve_unix()
