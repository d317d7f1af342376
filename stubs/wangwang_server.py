"""Stand-in for the chat tool (AliWangWang), a host program: on 127.0.0.1 it takes messages for buyers from the
seller it was started for, refuses other senders, and appends each message as a JSON line to a file a tester reads.
  python3 stubs/wangwang_server.py SELLER_NICK MESSAGES.jsonl [PORT]   (port 8093: WangWangApi, WangWangChatUrl)
POST /send from, to, message; GET /chat?to=BUYER shows the messages sent to that buyer.
"""
import json
import sys
import threading
from xml.sax.saxutils import escape

from stub_http import serve

seller, log = sys.argv[1], sys.argv[2]
lock = threading.Lock()


def handle(path, p):
    with lock:
        if path == "/send":
            if p.get("from") != seller or not p.get("to"):
                return 403, "<html>refused: the chat tool is signed in as another seller</html>"
            with open(log, "a", encoding="utf-8") as f:
                f.write(json.dumps({"from": p["from"], "to": p["to"], "message": p.get("message", "")}, ensure_ascii=False) + "\n")
            return 200, "<html>ok</html>"
        try:
            with open(log, encoding="utf-8") as f:
                sent = [m for m in map(json.loads, f) if m["to"] == p.get("to")]
        except FileNotFoundError:
            sent = []
        return 200, "<html><body><h3>%s</h3>%s</body></html>" % (escape(p.get("to", "")), "".join("<pre>%s</pre>" % escape(m["message"]) for m in sent))


if __name__ == "__main__":
    serve(int(sys.argv[3]) if len(sys.argv) > 3 else 8093, handle)
