#!/usr/bin/env python3
"""Stand-in for the update server: serves the files of FOLDER on 127.0.0.1:PORT.

Usage: server.py FOLDER PORT. The updater reaches it as its HTTP proxy (http_proxy=http://127.0.0.1:PORT),
so each request line holds the whole URL: the file is found by the URL's path, whatever the host.
"""
import functools, http.server, sys, urllib.parse


class Handler(http.server.SimpleHTTPRequestHandler):
    def translate_path(self, path):
        return super().translate_path(urllib.parse.urlsplit(path).path)


if __name__ == "__main__":
    handler = functools.partial(Handler, directory=sys.argv[1])
    http.server.ThreadingHTTPServer(("127.0.0.1", int(sys.argv[2])), handler).serve_forever()
