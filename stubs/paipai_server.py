"""Stand-in for Paipai's open API (sellerSearchDealList, sellerConsignDealItem), on 127.0.0.1.

It keeps sellers and deals from a JSON data file the tester writes; a shipment changes the deal and records
the logistics fields it was given, so the shipping note can be read back from the file.
  python3 stubs/paipai_server.py DATA.json [PORT]      (port 8092: the setting PaipaiApi)
DATA.json: {"sellers": ["uin"], "deals": [{"dealCode", "sellerUin", "buyerUin", "buyerName", "buyerRemark",
            "dealState", "payTime", "items": [{"itemName", "itemDealCount"}]}]}
"""
import sys

from stub_http import Data, serve, to_xml


class Paipai:
    def __init__(self, path):
        self.data = Data(path)

    def handle(self, path, p):
        with self.data.lock:
            doc = self.data.doc
            if p.get("uin") not in doc["sellers"]:
                return 200, to_xml("error_response", {"code": 5, "msg": "unknown seller", "sub_code": "uin-not-exists"})
            deals = [d for d in doc["deals"] if d["sellerUin"] == p["uin"]]
            if path.endswith("/sellerSearchDealList"):
                return 200, self.search(p, deals)
            if path.endswith("/sellerConsignDealItem"):
                return 200, self.consign(p, deals)
            return 404, to_xml("error_response", {"code": 22, "msg": "unknown call", "sub_code": "invalid-method"})

    def search(self, p, deals):
        found = [d for d in deals if d["dealState"] == p.get("dealState", d["dealState"])
                 and p.get("timeBegin", "") <= d["payTime"] <= p.get("timeEnd", "9999")]
        size, page = int(p.get("pageSize", 10)), int(p.get("pageIndex", 1))
        return to_xml("sellerSearchDealList", {
            "errorCode": 0, "pageIndex": page, "pageTotal": max(1, -(-len(found) // size)),
            "dealList": {"dealInfo": [{"dealCode": d["dealCode"], "buyerUin": d["buyerUin"], "buyerName": d["buyerName"],
                                       "buyerRemark": d.get("buyerRemark", ""), "dealState": d["dealState"],
                                       "itemListNew": {"itemInfo": d["items"]}}
                                      for d in found[(page - 1) * size:page * size]]}})

    def consign(self, p, deals):
        deal = next((d for d in self.data.doc["deals"] if d["dealCode"] == p.get("dealCode")), None)
        if deal is None or deal not in deals:
            code, message = (1, "订单不存在") if deal is None else (2, "不是该卖家的订单")
        elif deal["dealState"] != "DS_WAIT_SELLER_DELIVERY":
            code, message = 3, "订单状态不允许发货"
        else:
            deal["dealState"] = "DS_WAIT_BUYER_RECEIVE"
            deal["logistics"] = {k: p.get(k) for k in ("logisticsName", "logisticsCode", "logisticsDesc", "arriveDays")}
            self.data.save()
            code, message = 0, ""
        return to_xml("sellerConsignDealItem", {"errorCode": code, "errorMessage": message})


if __name__ == "__main__":
    serve(int(sys.argv[2]) if len(sys.argv) > 2 else 8092, Paipai(sys.argv[1]).handle)
