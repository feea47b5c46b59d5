#!/usr/bin/env python3
# Stand-in for the web hosts SuprNovaXP reads (the index site, its mirror, the torrent host and the
# update host): an HTTP proxy bound to 127.0.0.1. It answers each proxied GET http://HOST/PATH with
# the file SITE/HOST/PATH, or 404 when there is none. Like a server that streams its output, it
# sends no Content-Length: the body ends when the connection closes.
# Usage: webhost.py SITE PORT (PORT 0 takes a free port; the port taken is printed first).
import http.server
import os
import sys
import urllib.parse


class Handler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        url = urllib.parse.urlsplit(self.path)
        host = url.netloc or self.headers.get("Host", "")
        path = os.path.join(sys.argv[1], host, *[p for p in url.path.split("/") if p])
        if not os.path.isfile(path):
            self.send_error(404)
            return
        with open(path, "rb") as f:
            body = f.read()
        self.send_response(200)
        self.end_headers()
        self.wfile.write(body)


server = http.server.ThreadingHTTPServer(("127.0.0.1", int(sys.argv[2])), Handler)
print(server.server_address[1], flush=True)
server.serve_forever()
