#!/usr/bin/env python3
# Stand-in for the product's licence server: takes the registration XML that 009's LicenseServerClient
# POSTs and always refuses it (HTTP 403 with a <LicenseResponse> holding Status, Message and Details,
# never a License). Usage: python3 stubs/license_server.py <port, 0 for any free one>
# Listens on 127.0.0.1 and prints its URL on the first line.
import sys
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, HTTPServer
from xml.sax.saxutils import escape


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get('Content-Length', 0)))
        try:
            identity = ET.fromstring(body).find('Identity')
            number = identity.findtext('RegistrationNumber', '')
            message = 'No licence is available for registration number %s.' % number
            details = 'Registration %s, MAC address %s, computer %s: this licence server grants no licences.' % (
                number, identity.findtext('MacAddress', ''), identity.findtext('ComputerName', ''))
        except (ET.ParseError, AttributeError) as e:
            message, details = 'The request is not a licence registration.', str(e)
        answer = ('<LicenseResponse><Status>Refused</Status><Message>%s</Message><Details>%s</Details></LicenseResponse>'
                  % (escape(message), escape(details))).encode()
        self.send_response(403)
        self.send_header('Content-Type', 'text/xml; charset=utf-8')
        self.send_header('Content-Length', str(len(answer)))
        self.end_headers()
        self.wfile.write(answer)


server = HTTPServer(('127.0.0.1', int(sys.argv[1])), Handler)
print('http://127.0.0.1:%d/' % server.server_port, flush=True)
server.serve_forever()
