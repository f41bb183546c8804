#!/usr/bin/env python3
"""Stand-in for the outside services the EvneTix web app calls, for tests and local runs.

It replaces:
  - the two SMS gateways reached over SOAP 1.1 by the WCF clients AliyunSMS.SendsmsClient
    (path /sendsms: sendSms, sendSmsNew) and ServiceReference1.Service1Client
    (path /Service1: SendSMSS, SendSMS, SendYZM, SendYzmApp, SMS, ...);
  - the push server (pushDomain + /push/HouseNotifi and /push/AfterSaleNotifi);
  - JPush (JPushSend.SendMsg -> /jpush/push);
  - the new-house SMS notice (appSetting xfsms -> /xfsms, XinfangBaobeiController);
  - the call provider (CommonTool.callhaodunurl -> /haodun/call, HaoDunController.DoubleCall);
  - the listing portals Anjuke / 58 (Yijianfabu_BELVITOController), whose fixed URL
    http://api.anjuke.com/1.0/rest/properties/add reaches this program as a proxy request
    (Web.config system.net/defaultProxy points here).
Every request is appended to a log as one JSON line (time, method, host, path, action, fields,
body) and answered in the shape its caller parses; anything else is logged and answered 404.

Run: python3 stubs/standin.py [port]   (default 8090, binds 127.0.0.1)
Log: $STANDIN_LOG, default stubs/standin.log next to this script.
"""
import json
import os
import sys
import threading
import time
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qsl, urlsplit
from xml.sax.saxutils import escape

SOAP_NS = "http://schemas.xmlsoap.org/soap/envelope/"
# Contract operations whose result is not a string: answered with an empty result element.
SOAP_NON_STRING = {"GetDataUsingDataContract", "GetGenJinInfo"}
LOG_PATH = os.environ.get("STANDIN_LOG") or os.path.join(
    os.path.dirname(os.path.abspath(__file__)), "standin.log")

_lock = threading.Lock()
_counter = 0


def next_id():
    global _counter
    with _lock:
        _counter += 1
        return _counter


def record(entry):
    line = json.dumps(entry, ensure_ascii=False)
    with _lock, open(LOG_PATH, "a", encoding="utf-8") as f:
        f.write(line + "\n")
        f.flush()


def local(tag):
    return tag.rsplit("}", 1)[-1]


def parse_fields(req):
    """Query string plus the body as JSON object or form fields (SOAP is parsed by its handler)."""
    fields = dict(parse_qsl(req.query, keep_blank_values=True))
    ctype = req.headers.get("Content-Type", "").lower()
    text = req.text.strip()
    if not text or "xml" in ctype:
        return fields
    if "json" in ctype or (text[:1] in "{[" and "form" not in ctype):
        value = json.loads(text)  # a ValueError is logged by the caller
        fields.update(value if isinstance(value, dict) else {"_": value})
    else:
        fields.update(parse_qsl(text, keep_blank_values=True))
    return fields


# --- handlers: each takes the request, returns (status, content type, body text) and may
# --- put the parsed parameters into req.fields before answering.

def soap(req):
    try:
        body = ET.fromstring(req.text).find("{%s}Body" % SOAP_NS)
        op_el = body[0]
    except (ET.ParseError, TypeError, IndexError):
        fault = ('<s:Envelope xmlns:s="%s"><s:Body><s:Fault><faultcode>s:Client</faultcode>'
                 '<faultstring>not a SOAP 1.1 request</faultstring></s:Fault></s:Body>'
                 '</s:Envelope>' % SOAP_NS)
        return 500, "text/xml; charset=utf-8", fault
    op = local(op_el.tag)
    ns = op_el.tag[1:].split("}")[0] if op_el.tag.startswith("{") else "http://tempuri.org/"
    req.fields = {local(child.tag): child.text or "" for child in op_el}
    result = "" if op in SOAP_NON_STRING else "OK"
    answer = ('<s:Envelope xmlns:s="%s"><s:Body><%sResponse xmlns="%s"><%sResult>%s</%sResult>'
              '</%sResponse></s:Body></s:Envelope>'
              % (SOAP_NS, op, escape(ns, {'"': "&quot;"}), op, result, op, op))
    return 200, "text/xml; charset=utf-8", answer


def push(req):
    return json_answer({"code": 200, "msg": "ok"})


def jpush(req):
    return json_answer({"sendno": "0", "msg_id": str(next_id())})


def xfsms(req):
    # XinfangBaobeiController.SendPost's reply is not parsed by the caller.
    return json_answer({"code": 200})


def haodun_call(req):
    # DoubleCall reads ReturnModelData.code (0 = accepted) and data -> CallBackInfo.callId.
    f = req.fields
    data = {"callId": "standin-call-%d" % next_id(), "callee": f.get("callee", ""),
            "subid": f.get("subid", ""), "extend1": f.get("extend1"), "extend2": f.get("extend2")}
    return json_answer({"code": 0, "msg": "ok", "data": data})


def portal_add(req):
    # Yijian_Add / Yijian_58 write ja["message"]["mmmm"]; nothing else is read.
    return json_answer({"message": {"mmmm": str(100000 + next_id())}})


def json_answer(obj, status=200):
    return status, "application/json; charset=utf-8", json.dumps(obj, ensure_ascii=False)


ROUTES = {
    "/sendsms": soap,
    "/Service1": soap,
    "/push/HouseNotifi": push,
    "/push/AfterSaleNotifi": push,
    "/jpush/push": jpush,
    "/xfsms": xfsms,
    "/haodun/call": haodun_call,
    "/1.0/rest/properties/add": portal_add,
}
PROXIED = {portal_add}  # the only handlers reachable through an absolute (proxy) URL


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"  # answers .NET's "Expect: 100-continue", keeps connections

    def read_body(self):
        if "chunked" in self.headers.get("Transfer-Encoding", "").lower():
            raw = b""
            while True:
                size = int(self.rfile.readline().split(b";")[0].strip() or b"0", 16)
                if size == 0:
                    while self.rfile.readline().strip():
                        pass
                    return raw
                raw += self.rfile.read(size)
                self.rfile.readline()
        return self.rfile.read(int(self.headers.get("Content-Length") or 0))

    def handle_any(self):
        url = urlsplit(self.path)
        proxied = bool(url.scheme)
        path = url.path.rstrip("/") or "/"
        self.query = url.query
        self.text = self.read_body().decode("utf-8-sig", errors="replace")
        action = self.headers.get("SOAPAction")
        entry = {"time": time.strftime("%Y-%m-%dT%H:%M:%S"), "method": self.command,
                 "host": url.netloc if proxied else self.headers.get("Host", ""),
                 "path": path, "action": action.strip('"') if action is not None else None}
        handler = ROUTES.get(path)
        if proxied and handler not in PROXIED:
            handler = None
        try:
            self.fields = parse_fields(self)
        except ValueError as e:
            self.fields, entry["error"] = {}, "unparsed body: %s" % e
        if handler is None:
            status, ctype, answer = json_answer({"code": 404, "msg": "no such endpoint"}, 404)
        else:
            status, ctype, answer = handler(self)
        entry.update(fields=self.fields, body=self.text)
        record(entry)
        data = answer.encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    do_GET = do_POST = do_PUT = do_DELETE = handle_any


def main():
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8090
    server = ThreadingHTTPServer(("127.0.0.1", port), Handler)
    print("standin on 127.0.0.1:%d, log %s" % (port, LOG_PATH), flush=True)
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass


if __name__ == "__main__":
    main()
