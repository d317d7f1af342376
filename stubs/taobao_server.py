"""Stand-in for Taobao's open platform server (the TOP router) and its sign-in page, on 127.0.0.1.

It keeps apps, sellers and trades from a JSON data file the tester writes, checks app key, signature and
session, and changes the trades as the calls ask, answering in the XML the program reads.
  python3 stubs/taobao_server.py DATA.json [PORT]      (port 8091: the settings TApi and TLogin)
DATA.json: {"apps": [{"app_key", "app_secret"}], "sellers": [{"nick", "password", "session"}],
            "trades": [{"tid", "seller_nick", "buyer_nick", "status", "created", "buyer_email",
                        "buyer_alipay_no", "buyer_message", "seller_rate", "orders": [{"title", "num"}],
                        "refuse_shipping": a shipment the server answers with is_success false}]}
"""
import hashlib
import sys
from datetime import datetime

from stub_http import Data, serve, to_xml


def error(code, msg, sub_code="", sub_msg=""):
    return to_xml("error_response", {"code": code, "msg": msg, "sub_code": sub_code, "sub_msg": sub_msg or msg})


def sign(params, secret):
    text = secret + "".join(k + v for k, v in sorted(params.items()) if k != "sign" and v) + secret
    return hashlib.md5(text.encode("utf-8")).hexdigest().upper()


class Taobao:
    def __init__(self, path):
        self.data = Data(path)

    def handle(self, path, p):
        with self.data.lock:
            doc = self.data.doc
            app = next((a for a in doc["apps"] if a["app_key"] == p.get("app_key")), None)
            if path == "/login":
                seller = next((s for s in doc["sellers"] if s["nick"] == p.get("nick") and s["password"] == p.get("password")), None)
                if app is None or seller is None:
                    return 200, error(25, "Invalid nick or password", "isv.invalid-login")
                return 200, to_xml("login_response", {"session": seller["session"], "nick": seller["nick"]})
            if app is None:
                return 200, error(29, "Invalid app Key", "isv.appkey-not-exists")
            if p.get("sign") != sign(p, app["app_secret"]):
                return 200, error(25, "Invalid signature", "isv.invalid-signature")
            seller = next((s for s in doc["sellers"] if s["session"] == p.get("session")), None)
            if seller is None:
                return 200, error(27, "Invalid session", "invalid-sessionkey")
            method = getattr(self, p.get("method", "").replace("taobao.", "").replace(".", "_"), None)
            if method is None:
                return 200, error(22, "Invalid method", "isv.invalid-method")
            trades = [t for t in doc["trades"] if t["seller_nick"] == seller["nick"]]
            return 200, method(p, trades)

    def trades_sold_get(self, p, trades):
        rate = {"RATE_UNSELLER": False, "RATE_SELLER": True}
        found = [t for t in trades
                 if t["status"] == p.get("status", t["status"])
                 and ("rate_status" not in p or bool(t.get("seller_rate")) == rate[p["rate_status"]])
                 and p.get("start_created", "") <= t["created"] <= p.get("end_created", "9999")]
        size, page = int(p.get("page_size", 40)), int(p.get("page_no", 1))
        shown = found[(page - 1) * size:page * size]
        return to_xml("trades_sold_get_response", {
            "trades": {"trade": [{"tid": t["tid"], "buyer_nick": t["buyer_nick"], "status": t["status"], "created": t["created"],
                                  "orders": {"order": [{"title": o["title"], "num": o["num"]} for o in t["orders"]]}} for t in shown]},
            "total_results": len(found), "has_next": len(found) > page * size})

    def find(self, p, trades):
        return next((t for t in trades if str(t["tid"]) == p.get("tid")), None)

    def ship(self, p, trades, name):
        trade = self.find(p, trades)
        if trade is None:
            return error(15, "Remote service error", "isv.trade-not-exist", "交易不存在")
        if trade["status"] != "WAIT_SELLER_SEND_GOODS":
            return error(15, "Remote service error", "isv.logistics-send-error", "交易状态不允许发货")
        if trade.get("refuse_shipping"):
            return to_xml(name, {"shipping": {"is_success": False}})
        trade["status"] = "WAIT_BUYER_CONFIRM_GOODS"
        trade["shipping"] = {"out_sid": p.get("out_sid"), "company_code": p.get("company_code")}
        self.data.save()
        return to_xml(name, {"shipping": {"is_success": True}})

    def logistics_dummy_send(self, p, trades):
        return self.ship(p, trades, "logistics_dummy_send_response")

    def logistics_offline_send(self, p, trades):
        return self.ship(p, trades, "logistics_offline_send_response")

    def trade_fullinfo_get(self, p, trades):
        trade = self.find(p, trades)
        if trade is None:
            return error(15, "Remote service error", "isv.trade-not-exist", "交易不存在")
        keys = ["tid", "buyer_nick", "status", "buyer_alipay_no", "buyer_email", "buyer_message"]
        return to_xml("trade_fullinfo_get_response", {"trade": {k: trade.get(k, "") for k in keys}})

    def traderate_add(self, p, trades):
        trade = self.find(p, trades)
        if trade is None or p.get("role") != "seller" or p.get("result") not in ("good", "neutral", "bad"):
            return error(15, "Remote service error", "isv.invalid-parameter", "交易不存在或参数错误")
        if trade["status"] != "TRADE_FINISHED" or trade.get("seller_rate"):
            return error(15, "Remote service error", "isv.traderate-add-error", "交易未完成或已评价")
        trade["seller_rate"] = {"result": p["result"], "content": p.get("content", "")}
        self.data.save()
        return to_xml("traderate_add_response", {"trade_rate": {"tid": trade["tid"], "created": datetime.now().strftime("%Y-%m-%d %H:%M:%S")}})


if __name__ == "__main__":
    serve(int(sys.argv[2]) if len(sys.argv) > 2 else 8091, Taobao(sys.argv[1]).handle)
