#!/usr/bin/env python3
# Stand-in for the diagnostics upload server that 007's PSDiagnosticsSvc POSTs its gzip-compressed files
# to: stores each upload, un-gzipped, under <folder> at the URL's path (e.g. POST /<MAC>/<LOGNAME> gives
# <folder>/<MAC>/<LOGNAME>). Usage: python3 stubs/upload_server.py <port, 0 for any free one> <folder>
# Listens on 127.0.0.1 and prints its URL on the first line.
import gzip
import os
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        data = gzip.decompress(self.rfile.read(int(self.headers.get('Content-Length', 0))))
        parts = [p for p in self.path.split('?')[0].split('/') if p not in ('', '.', '..')]
        path = os.path.join(sys.argv[2], *parts)
        os.makedirs(os.path.dirname(path), exist_ok=True)
        with open(path, 'wb') as f:
            f.write(data)
        answer = ('stored %d bytes as %s' % (len(data), path)).encode()
        self.send_response(200)
        self.send_header('Content-Type', 'text/plain; charset=utf-8')
        self.send_header('Content-Length', str(len(answer)))
        self.end_headers()
        self.wfile.write(answer)


server = HTTPServer(('127.0.0.1', int(sys.argv[1])), Handler)
print('http://127.0.0.1:%d/' % server.server_port, flush=True)
server.serve_forever()
