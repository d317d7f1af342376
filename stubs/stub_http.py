"""Shared by the stand-in servers in stubs/: a loopback HTTP server, the JSON data file the tester writes,
and replies in XML. Not a stand-in itself."""
import json
import sys
import threading
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlparse
from xml.sax.saxutils import escape


def to_xml(name, value):
    """a dict becomes child elements, a list repeats the element, anything else is its text."""
    if isinstance(value, list):
        return "".join(to_xml(name, v) for v in value)
    if isinstance(value, dict):
        inner = "".join(to_xml(k, v) for k, v in value.items())
    elif isinstance(value, bool):
        inner = "true" if value else "false"
    else:
        inner = escape("" if value is None else str(value))
    return "<%s>%s</%s>" % (name, inner, name)


class Data:
    """the tester's data file, written back after each change so the tester can read what the calls did."""

    def __init__(self, path):
        self.path = path
        self.lock = threading.Lock()
        with open(path, encoding="utf-8") as f:
            self.doc = json.load(f)

    def save(self):
        with open(self.path, "w", encoding="utf-8") as f:
            json.dump(self.doc, f, ensure_ascii=False, indent=1)


def serve(port, handle):
    """handle(path, params) returns (status, body text); params are the query and form values."""

    class Handler(BaseHTTPRequestHandler):
        def answer(self, body):
            url = urlparse(self.path)
            params = {k: v[0] for k, v in parse_qs(url.query + "&" + body, keep_blank_values=True).items()}
            status, text = handle(url.path, params)
            data = text.encode("utf-8")
            self.send_response(status)
            self.send_header("Content-Type", "text/xml; charset=utf-8" if text.startswith("<") and not text.startswith("<html") else "text/html; charset=utf-8")
            self.send_header("Content-Length", str(len(data)))
            self.end_headers()
            self.wfile.write(data)

        def do_GET(self):
            self.answer("")

        def do_POST(self):
            self.answer(self.rfile.read(int(self.headers.get("Content-Length") or 0)).decode("utf-8"))

        def log_message(self, *args):
            sys.stderr.write("%s\n" % (args,))

    ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()
