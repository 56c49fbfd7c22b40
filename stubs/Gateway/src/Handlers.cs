// Stand-in for the company gateways: the answers to each path the client posts to.
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Gateway
{
    public partial class GatewayServer
    {
        private const string Busi = "/Norrarel_BusiGateway";
        private int sequence;

        /// <summary> Paths whose posts are operations to store (load/unload/seal/…), each answered with the operation record. </summary>
        public static readonly string[] OperationPaths =
        {
            Busi + "/client/generic", Busi + "/client/aboard", Busi + "/client/debus", Busi + "/client/collect",
            Busi + "/client/package", Busi + "/client/unblock", Busi + "/client/takingTruckUpload",
            Busi + "/cv/truckLoading", Busi + "/cv/truckUnloading", Busi + "/cv/shuttleBoarding", Busi + "/client/tranWhs",
        };

        /// <summary> Paths whose posts are reports to store (exceptions, counts, device status, labels…). </summary>
        public static readonly string[] ReportPaths =
        {
            Busi + "/client/uploadAbnormalOpRecord", "/Norrarel_Monitor/automation/unusualExpress",
            "/Norrarel_MonitorGateway/exceptionDetail/add", "/Norrarel_Monitor/Adapter/operationTotals",
            "/Norrarel_Monitor/Adapter/newOperationTotal", "/Norrarel_MonitorGateway/device/deviceBaseInfo",
            "/Norrarel_MonitorGateway/device/saveCalibrateScaleRecord", Busi + "/newPrint/bagPrintUpload",
            "/Norrarel_MonitorServer/software/osdLoginUpload", "/Norrarel_MonitorServer/log/uploadNames",
            Busi + "/client/camera/autoCameraApply", Busi + "/client/camera/thirdDeviceApply", "/wcs/process",
            "/Norrarel_MonitorGateway/inkJetPrinter/addPrinter", "/Norrarel_MonitorGateway/inkJetPrinter/addConsumables",
            "/Norrarel_MonitorGateway/inkJetPrinter/addFaultCode",
        };

        private void RegisterHandlers()
        {
            Handle(Busi + "/client/login", Login);
            Handle(Busi + "/client/query/query", Query);
            Handle(Busi + "/client/query/lineFrequencys", LineFrequencys);
            Handle(Busi + "/client/query/getLineInfoByCQ", LineInfo);
            Handle(Busi + "/client/query/faCheGetNextOrgCodeByCQ", NextOrgsByCar);
            Handle(Busi + "/client/query/nextorg", NextOrg);
            Handle(Busi + "/client/query/queryCqNo", CarSignByPlate);
            Handle(Busi + "/client/query/getCarInfoByCode", CarInfo);
            Handle(Busi + "/client/query/getCQInfoByCode", CarSignInfo);
            Handle(Busi + "/client/query/getOrgInfo", OrgInfo);
            Handle(Busi + "/client/query/baseDataList", BaseDataList);
            Handle(Busi + "/client/query/customerInfo", CustomerInfo);
            Handle(Busi + "/client/query/employeeInfo", EmployeeInfo);
            Handle(Busi + "/client/query/ioTypes", req => KeyValueList("ioTypes", req));
            Handle(Busi + "/client/query/opFrequency", req => KeyValueList("opFrequencys", req));
            Handle(Busi + "/client/query/querySwitch", QuerySwitch);
            Handle(Busi + "/client/query/getAutoCreatedCarCode", AutoCarCode);
            Handle(Busi + "/client/query/record", Record);
            Handle(Busi + "/client/query/newQueryLattice", ExceptionLattice);
            Handle("/dws/transferDwsInfo", SortQuery);
            Handle(Busi + "/client/automation/checkWanted", CheckWanted);
            Handle(Busi + "/client/automation/newCheckWanted", NewestCheckWanted);
            Handle(Busi + "/client/automation/newestCheckWanted", NewestCheckWanted);
            Handle(Busi + "/client/loadometer/uploadWeight", UploadWeight);
            Handle(Busi + "/client/loadometer/uploadTareWeight", UploadTareWeight);
            Handle(Busi + "/client/loadometer/weightHistory", WeightHistory);
            Handle(Busi + "/client/loadometer/weight", Weight);
            Handle(Busi + "/client/osdUpload", req => { Store(Busi + "/client/osdUpload", req); return new JObject { { "respcode", "201" }, { "respMessage", "成功" } }; });
            Handle(Busi + "/client/test/ping", req => Ok(Now()));
            Handle("/wcs/test/ping", req => Ok(Now()));
            Handle(Busi + "/cloud/process/1", req => Process(Busi + "/cloud/process/1", req));
            Handle("/mty/process", req => Process("/mty/process", req));
            foreach (var path in OperationPaths)
            {
                Handle(path, req => Operation(path, req));
            }
            foreach (var path in ReportPaths)
            {
                Handle(path, req => { Store(path, req); return Ok(new JObject { { "serverTime", Now() } }); });
            }
            // The exception report is answered as the client reads it (BaseResponse<string>): the server time as text.
            Handle("/Norrarel_Monitor/automation/unusualExpress", req => { Store("/Norrarel_Monitor/automation/unusualExpress", req); return Ok(Now().ToString()); });
            RegisterClientMonitorHandlers();
            RegisterLoadingHandlers();
            RegisterOperationDeletes();
            RegisterPrintHandlers();
            RegisterInboundPrintHandlers();
            RegisterLatticePrintHandlers();
            RegisterCodeVisionConfigHandlers();
        }

        private static JObject Body(JToken request)
        {
            return (request["body"] as JObject) ?? (request as JObject) ?? new JObject();
        }

        private string OrgName(string code)
        {
            return Row("orgs", "code", code)?.Value<string>("name");
        }

        private JObject Car(string code)
        {
            return Row("cars", "carSign", code) ?? Row("cars", "plateNo", code);
        }

        /// <summary> A line by its number, by a car on it, or by a station on it. </summary>
        private JObject Line(string code)
        {
            return Row("lines", "lineNo", code)
                ?? Row("lines", "lineNo", Car(code)?.Value<string>("lineNo"))
                ?? Rows("lines").FirstOrDefault(l => (l["stations"] as JArray)?.Any(s => (string)s == code) == true);
        }

        private JArray Stations(JObject line)
        {
            return new JArray(((line?["stations"] as JArray) ?? new JArray()).Select(s => new JObject
            {
                { "endOrgCode", (string)s }, { "endOrgName", OrgName((string)s) }, { "endOrgType", Row("orgs", "code", (string)s)?.Value<string>("orgType") },
                { "extend1", line.Value<string>("lineNo") }, { "extend2", line.Value<string>("lineName") }
            }));
        }

        #region login
        private JObject Login(JToken request)
        {
            var body = Body(request);
            string userName = body.Value<string>("userName");
            var user = Row("users", "userName", userName) ?? Row("users", "userCode", userName);
            if (user == null)
            {
                return Error("999", "用户不存在:" + userName);
            }
            if (user.Value<string>("password") != body.Value<string>("password"))
            {
                return Error("999", "用户名或密码错误");
            }
            return Ok(new JObject
            {
                { "token", Guid.NewGuid().ToString("N") }, { "userName", user.Value<string>("userName") }, { "loginTime", Now() },
                { "orgCode", user.Value<string>("orgCode") }, { "orgName", OrgName(user.Value<string>("orgCode")) },
                { "employeeName", user.Value<string>("employeeName") }, { "userCode", user.Value<string>("userCode") },
                { "UserId", user.Value<string>("userCode") }
            });
        }
        #endregion

        #region code checks and look-ups
        /// <summary> The code's type as the client reads it (queryNoType), its number, and the name shown beside it. </summary>
        private JObject Classify(string code)
        {
            JObject row;
            if ((row = Row("waybills", "waybillNo", code)) != null)
                return Typed("CODE0001", row.Value<string>("waybillNo"), OrgName(row.Value<string>("destOrgCode")));
            if ((row = Row("packages", "packageNo", code)) != null)
                return Typed("CODE0002", row.Value<string>("packageNo"), OrgName(row.Value<string>("destOrgCode")));
            if ((row = Row("cars", "carSign", code)) != null)
                return Typed("CODE0004", row.Value<string>("carSign"), OrgName(Line(code)?["stations"]?.First?.ToString()));
            if ((row = Row("orgs", "code", code)) != null)
                return Typed("CODE0010", row.Value<string>("code"), row.Value<string>("name"));
            if ((row = Row("cars", "plateNo", code)) != null)
                return Typed("CODE0018", row.Value<string>("plateNo"), OrgName(Line(code)?["stations"]?.First?.ToString()));
            if ((row = Row("lines", "lineNo", code)) != null)
                return Typed("CODE0021", row.Value<string>("lineNo"), row.Value<string>("lineName"));
            return null;
        }

        private static JObject Typed(string type, string queryNo, string nextOrgCodeName)
        {
            return new JObject { { "queryNo", queryNo }, { "queryNoType", type }, { "nextOrgCodeName", nextOrgCodeName } };
        }

        /// <summary> The common query: code type (queryType 0 and others), parcels on a car (15), and a car's missing parcels. </summary>
        private JObject Query(JToken request)
        {
            var body = Body(request);
            if (body["containerNo"] != null && body["queryType"] == null)
            {
                var missing = Loaded(body.Value<string>("containerNo"));
                return Ok(new JObject
                {
                    { "expDetailsBean", new JArray(missing.Select(w => new JObject { { "waybillNo", w }, { "expStatusDesc", "未到件" } })) },
                    { "notArrivingCount", missing.Count }, { "notSentCount", 0 }
                });
            }
            string code = body.Value<string>("queryValue");
            if (body.Value<string>("queryType") == "15")
            {
                return Ok(new JObject { { "number", Loaded(code).Count.ToString() } });
            }
            var typed = Classify(code);
            return typed == null ? Error("999", "条码不存在:" + code) : Ok(typed);
        }

        /// <summary> Waybills loaded onto the car and not yet unloaded from it. </summary>
        private List<string> Loaded(string carSign)
        {
            var loads = new[] { Busi + "/client/aboard", Busi + "/cv/truckLoading" };
            var unloads = new[] { Busi + "/client/debus", Busi + "/cv/truckUnloading" };
            var all = UploadsOf(null).Where(u => Find(u.Body, "containerNo") == carSign).ToList();
            var unloaded = all.Where(u => unloads.Contains(u.Path)).Select(u => Find(u.Body, "waybillNo")).ToList();
            return all.Where(u => loads.Contains(u.Path)).Select(u => Find(u.Body, "waybillNo")).Distinct().Where(w => !unloaded.Contains(w)).ToList();
        }

        private JObject LineFrequencys(JToken request)
        {
            string code = Body(request).Value<string>("queryValue");
            var line = Line(code);
            if (line == null)
            {
                return Error("999", "未查询到线路:" + code);
            }
            string first = line["stations"]?.First?.ToString();
            return Ok(new JObject
            {
                { "queryNo", code }, { "nextOrgCode", first }, { "nextOrgCodeName", OrgName(first) }, { "extend1", line.Value<string>("lineNo") },
                { "busiDataArray", new JArray(((line["frequencys"] as JArray) ?? new JArray()).Select(f => new JObject { { "key", (string)f }, { "value", (string)f } })) }
            });
        }

        private JObject LineInfo(JToken request)
        {
            string code = Body(request).Value<string>("queryValue");
            var line = Line(code);
            if (line == null)
            {
                return Error("999", "未查询到线路:" + code);
            }
            return Ok(new JObject
            {
                { "queryNo", code }, { "lineNo", line.Value<string>("lineNo") }, { "lineName", line.Value<string>("lineName") },
                { "frequencyNo", line["frequencys"]?.First?.ToString() }, { "frequencyName", line["frequencys"]?.First?.ToString() },
                { "busiDataArray", Stations(line) }
            });
        }

        private JObject NextOrgsByCar(JToken request)
        {
            string code = Body(request).Value<string>("queryValue");
            var car = Car(code);
            if (car == null)
            {
                return Error("999", "车签不存在:" + code);
            }
            return Ok(new JObject { { "busiDataArray", Stations(Line(code)) } });
        }

        private JObject NextOrg(JToken request)
        {
            string code = Body(request).Value<string>("queryValue");
            var waybill = Row("waybills", "waybillNo", code) ?? Row("packages", "packageNo", code);
            if (waybill == null)
            {
                return Error("999", "运单不存在:" + code);
            }
            string dest = waybill.Value<string>("destOrgCode");
            return Ok(new JObject { { "queryNo", code }, { "nextOrgCode", dest }, { "nextOrgCodeName", OrgName(dest) } });
        }

        private JObject CarSignByPlate(JToken request)
        {
            string code = Body(request).Value<string>("queryValue");
            var car = Car(code);
            if (car == null)
            {
                return Error("999", "车牌不存在:" + code);
            }
            return Ok(new JObject { { "queryNo", code }, { "extend1", car.Value<string>("carSign") }, { "extend2", car.Value<string>("lineNo") } });
        }

        private JObject CarInfo(JToken request)
        {
            string code = Body(request).Value<string>("queryValue");
            var car = Car(code);
            if (car == null)
            {
                return Error("999", "车辆不存在:" + code);
            }
            return Ok(new JObject { { "carType", car.Value<string>("carType") }, { "carSign", car.Value<string>("carSign") }, { "tareWeight", car.Value<double>("tareWeight") } });
        }

        private JObject CarSignInfo(JToken request)
        {
            string code = Body(request).Value<string>("queryValue");
            var car = Car(code);
            if (car == null)
            {
                return Error("999", "车签不存在:" + code);
            }
            var line = Line(code);
            string source = line?["source"]?.ToString();
            return Ok(new JObject
            {
                { "sourceOrgCode", source }, { "sourceOrgCodeName", OrgName(source) }, { "lineCode", line?.Value<string>("lineNo") },
                { "lineName", line?.Value<string>("lineName") }, { "carNumber", car.Value<string>("plateNo") }, { "tareWeight", car.Value<double>("tareWeight") }
            });
        }

        private JObject OrgInfo(JToken request)
        {
            var body = Body(request);
            if (body["extend1"] != null) return DestinationOrgs(body);
            string key = body.Properties().Select(p => p.Value.Type == JTokenType.String ? (string)p.Value : null).FirstOrDefault(v => !string.IsNullOrEmpty(v)) ?? "";
            var orgs = Rows("orgs").Where(o => o.Value<string>("code").Contains(key) || o.Value<string>("name").Contains(key)).ToList();
            if (orgs.Count == 0)
            {
                return Error("999", "网点不存在:" + key);
            }
            return Ok(new JArray(orgs.Select(o => new JObject { { "MatchCode", key }, { "Success", true }, { "OrgCode", o["code"] }, { "OrgName", o["name"] } })));
        }

        private JObject CustomerInfo(JToken request)
        {
            string code = Body(request).Value<string>("queryValue");
            var customer = Row("customers", "customerId", code);
            return customer == null ? Error("999", "客户不存在:" + code) : Ok(new JObject { { "queryNo", code }, { "busiData", customer } });
        }

        private JObject EmployeeInfo(JToken request)
        {
            string code = Body(request).Value<string>("queryValue");
            var user = Row("users", "userCode", code);
            return user == null ? Error("999", "揽件员不存在:" + code)
                : Ok(new JObject { { "queryNo", code }, { "busiData", new JObject { { "employeeId", user["userCode"] }, { "employeeName", user["employeeName"] } } } });
        }

        private JObject KeyValueList(string table, JToken request)
        {
            return Ok(new JObject { { "queryNo", Body(request).Value<string>("queryValue") }, { "busiDataArray", Data[table] ?? new JArray() } });
        }

        private JObject QuerySwitch(JToken request)
        {
            string name = Body(request).Value<string>("queryValue");
            var value = Data["switches"]?[name];
            return value == null ? Error("999", "开关不存在:" + name) : Ok(new JObject { { "queryType", name }, { "queryValue", value } });
        }

        /// <summary> A new car sign for the next org: CQ + org code (6) + yyMMdd + sequence; the car joins the look-ups. </summary>
        private JObject AutoCarCode(JToken request)
        {
            string nextOrg = Body(request).Value<string>("queryValue");
            var line = Line(nextOrg);
            lock (sync)
            {
                string carSign = "CQ" + (nextOrg ?? "").PadLeft(6, '0').Substring(0, 6) + DateTime.Now.ToString("yyMMdd") + (++sequence).ToString("D4");
                ((JArray)(Data["cars"] ?? (Data["cars"] = new JArray()))).Add(new JObject { { "carSign", carSign }, { "lineNo", line?.Value<string>("lineNo") } });
                return Ok(new JObject { { "waybillno", carSign } });
            }
        }

        /// <summary> Base-data tables, filtered by the SQL-like condition ("col like '%x%'", "col = 'x'", joined by and), paged. </summary>
        private JObject BaseDataList(JToken request)
        {
            var body = Body(request);
            IEnumerable<JObject> rows;
            switch (body.Value<string>("tableName"))
            {
                case "t_exp_line": rows = Rows("lines").Select(l => new JObject { { "lineNo", l["lineNo"] }, { "lineName", l["lineName"] }, { "transType", l["transType"] } }); break;
                case "t_exp_org": rows = Rows("orgs").Select(o => new JObject { { "code", o["code"] }, { "name", o["name"] }, { "orgType", o["orgType"] } }); break;
                case "t_exp_pda_user": rows = Rows("users").Select(u => new JObject { { "userCode", u["userCode"] }, { "userName", u["employeeName"] } }); break;
                case "t_exp_vehicle": rows = Rows("cars").Select(c => new JObject { { "VEHICLE_PLATE_NO", c["plateNo"] }, { "CAR_SIGN", c["carSign"] } }); break;
                default: return Error("999", "表不存在:" + body.Value<string>("tableName"));
            }
            foreach (var term in Regex.Split(body.Value<string>("condition") ?? "", @"\s+and\s+", RegexOptions.IgnoreCase).Where(t => t.Trim() != ""))
            {
                var like = Regex.Match(term, @"^\s*(\w+)\s+like\s+'%(.*)%'\s*$", RegexOptions.IgnoreCase);
                var equal = Regex.Match(term, @"^\s*(\w+)\s*=\s*'(.*)'\s*$");
                var match = like.Success ? like : equal;
                if (!match.Success)
                {
                    return Error("999", "条件无法识别:" + term);
                }
                string column = match.Groups[1].Value, value = match.Groups[2].Value.Replace("''", "'");
                rows = rows.Where(r =>
                {
                    string field = r.Properties().FirstOrDefault(p => p.Name.Equals(column, StringComparison.OrdinalIgnoreCase))?.Value.ToString() ?? "";
                    return like.Success ? field.Contains(value) : field == value;
                }).ToList();
            }
            var list = rows.ToList();
            int size = int.TryParse(body.Value<string>("size"), out var s) && s > 0 ? s : Math.Max(list.Count, 1);
            int current = int.TryParse(body.Value<string>("current"), out var c) && c > 0 ? c : 1;
            int pages = (list.Count + size - 1) / size;
            var page = new JObject
            {
                { "records", new JArray(list.Skip((current - 1) * size).Take(size)) }, { "total", list.Count.ToString() },
                { "size", size.ToString() }, { "current", current.ToString() }, { "pages", pages }
            };
            return Ok(new JObject { { "busiData", page }, { "total", list.Count.ToString() }, { "size", size.ToString() }, { "current", current.ToString() }, { "pages", pages.ToString() } });
        }
        #endregion

        #region sorting
        /// <summary> The chute (lattice) for a waybill: its destination's lattice, or an interception for a wanted one. </summary>
        private JObject SortQuery(JToken request)
        {
            var body = Body(request);
            string code = body.Value<string>("wayBillNo");
            var waybill = Row("waybills", "waybillNo", code) ?? Row("packages", "packageNo", code);
            if (waybill == null)
            {
                return Error("999", "运单不存在:" + code);
            }
            string dest = waybill.Value<string>("destOrgCode");
            var lattice = Row("lattices", "orgCode", dest);
            var wanted = Row("wanted", "waybillNo", code);
            var customer = Row("customers", "customerId", waybill.Value<string>("customerCode"));
            var employee = Row("users", "userCode", waybill.Value<string>("employeeCode"));
            return Ok(new JObject
            {
                { "WAYBILL_NO", code }, { "DEST_ORG", dest }, { "DEST_CENTER", OrgName(dest) },
                { "DA_TOU_BI", wanted != null ? wanted.Value<string>("respcode") : lattice?.Value<string>("daTouBi") },
                { "INTERCEPT_FLAG", wanted != null ? "1" : "0" }, { "LATTICE_NO", lattice?.Value<string>("latticeNo") ?? "" },
                { "EXTEND1", "1" }, { "EXTEND5", lattice?.Value<string>("threeCode") }, { "SOUND_FLOOR_NO", lattice?.Value<string>("soundFloor") },
                { "CUSTOMER_NO", waybill["customerCode"] }, { "EXTEND2", customer?["customerName"] },
                { "EMPLOYEE_NO", waybill["employeeCode"] }, { "EXTEND3", employee?["employeeName"] },
                { "WIGHT", waybill["weight"] }, { "SCHEME_ID", "1" }, { "UPLOAD_OPT_FLAG", "0" }, { "UPLOAD_ERROR_FLAG", "0" },
                { "IN_OUT_FLAG", body.Value<string>("inOutFlag") }, { "CURRENT_TIME", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") }
            }, wanted != null ? wanted.Value<string>("respMessage") : "成功");
        }

        /// <summary> Exception chutes (type 1); type 2 answers "100" when odd-shaped parcels may not be sorted. </summary>
        private JObject ExceptionLattice(JToken request)
        {
            var lattices = Data["exceptionLattices"] as JObject ?? new JObject();
            if (Find(request, "type") == "2")
            {
                return lattices.Value<bool?>("allowSpecialShaped") == false ? Error("100", "禁止异形件分拣") : Ok(null);
            }
            return Ok(new JObject { { "abnormal", lattices["abnormal"] }, { "nonLattice", lattices["nonLattice"] }, { "contrabandLattice", lattices["contrabandLattice"] } });
        }

        private JObject CheckWanted(JToken request)
        {
            string code = Find(request, "waybillNo");
            var wanted = Row("wanted", "waybillNo", code);
            return wanted == null ? Ok(null) : Error("118", wanted.Value<string>("respMessage"));
        }

        /// <summary> A wanted waybill answers its "-" code; any other answers 000. Both carry the server time (date and time text, as 064 reads it). </summary>
        private JObject NewestCheckWanted(JToken request)
        {
            string code = Find(request, "waybillNo");
            var wanted = Row("wanted", "waybillNo", code);
            var waybill = Row("waybills", "waybillNo", code);
            var answer = Ok(new JObject
            {
                { "currentTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") }, { "waybillNo", code }, { "destOrgCode", waybill?["destOrgCode"] },
                { "daTouBi", Row("lattices", "orgCode", waybill?.Value<string>("destOrgCode"))?["daTouBi"] },
                { "uploadOptFlag", "0" }, { "uploadErrorFlag", "0" }
            });
            if (wanted != null)
            {
                answer["respcode"] = wanted.Value<string>("respcode");
                answer["respMessage"] = wanted.Value<string>("respMessage");
            }
            return answer;
        }
        #endregion

        #region uploads
        /// <summary> Stores an operation (its id: the number of the stored upload); the same waybill, op code, extend1 (a cancellation is "DELETE") and path a second time answers 101 (repeat). </summary>
        private JObject Operation(string path, JToken request)
        {
            string waybillNo = Find(request, "waybillNo");
            string opCode = Find(request, "opCode");
            string id;
            lock (sync)
            {
                if (!string.IsNullOrEmpty(waybillNo) && Uploads.Any(u => u.Path == path && Find(u.Body, "waybillNo") == waybillNo && Find(u.Body, "opCode") == opCode && Find(u.Body, "extend1") == Find(request, "extend1")))
                {
                    return Error("101", "重复扫描:" + waybillNo);
                }
                Store(path, request);
                id = Uploads.Count.ToString();
            }
            return Ok(new JObject
            {
                { "serverTime", Now() }, { "feedback", "" },
                { "opRecord", new JObject { { "id", id }, { "waybillNo", waybillNo }, { "containerNo", Find(request, "containerNo") }, { "nextOrgCode", Find(request, "nextOrgCode") } } }
            });
        }

        /// <summary> mty/cloud messages: stored and answered with code/msg; the monitor config query (6006) answers the configured processes. </summary>
        private JObject Process(string path, JToken request)
        {
            if (Find(request, "channelCode") == "6006")
            {
                return Ok(Data["processConfigs"] ?? new JArray());
            }
            Store(path, request);
            var answer = Ok(new JObject { { "serverTime", Now() } });
            answer["code"] = "000";
            answer["msg"] = "成功";
            return answer;
        }

        private JObject UploadWeight(JToken request)
        {
            var record = (JObject)(Body(request)["opRecord"] ?? Body(request)).DeepClone();
            if (double.TryParse(record.Value<string>("roughWeight"), out var rough) && double.TryParse(record.Value<string>("tareWeight"), out var tare))
            {
                record["suttleWeight"] = (rough - tare).ToString("0.###");
            }
            lock (sync)
            {
                record["serialNumber"] = "W" + (++sequence).ToString("D6");
            }
            if (string.IsNullOrEmpty(record.Value<string>("weighingTimeStr")))
            {
                record["weighingTimeStr"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }
            Store(Busi + "/client/loadometer/uploadWeight", record);
            return Ok(record);
        }

        private JObject UploadTareWeight(JToken request)
        {
            var record = (JObject)(Body(request)["opRecord"] ?? Body(request)).DeepClone();
            var car = Car(record.Value<string>("carSign")) ?? Car(record.Value<string>("carNumber"));
            if (car != null && double.TryParse(record.Value<string>("tareWeight"), out var tare))
            {
                car["tareWeight"] = tare;
            }
            Store(Busi + "/client/loadometer/uploadTareWeight", record);
            return Ok(record);
        }

        /// <summary> Stored weighings, filtered by container, car and in/out state when given. </summary>
        private JObject WeightHistory(JToken request)
        {
            var body = Body(request);
            var list = UploadsOf(Busi + "/client/loadometer/uploadWeight").Select(u => (JObject)u.Body)
                .Where(r => new[] { "containerNo", "carNumber", "ioStatus" }.All(f => string.IsNullOrEmpty(body.Value<string>(f)) || body.Value<string>(f) == r.Value<string>(f)));
            return Ok(new JArray(list));
        }

        private JObject Weight(JToken request)
        {
            var body = Body(request);
            double.TryParse(body.Value<string>("roughWeight"), out var rough);
            double.TryParse(body.Value<string>("tareWeight"), out var tare);
            var record = new JObject
            {
                { "containerNo", body["containerNo"] }, { "ioStatus", body["ioStatus"] }, { "roughWeight", body["roughWeight"] }, { "tareWeight", body["tareWeight"] },
                { "suttleWeight", (rough - tare).ToString("0.###") }, { "weighingTimeStr", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") }
            };
            lock (sync)
            {
                record["serialNumber"] = "W" + (++sequence).ToString("D6");
            }
            Store(Busi + "/client/loadometer/uploadWeight", record);
            return Ok(record);
        }

        /// <summary> The last stored operation on a waybill (read back from the uploads). </summary>
        private JObject Record(JToken request)
        {
            string code = Body(request).Value<string>("queryValue");
            var upload = UploadsOf(null).LastOrDefault(u => OperationPaths.Contains(u.Path) && Find(u.Body, "waybillNo") == code);
            if (upload == null)
            {
                return Error("999", "未查询到操作记录:" + code);
            }
            var record = new JObject { { "wayBillNo", code } };
            foreach (var field in new[] { "opCode", "containerNo", "nextOrgCode", "previousOrgCode", "lineNo", "frequencyNo", "weighWeight", "inputWeight", "ioType", "auxOpCode", "deviceType", "expType", "status" })
            {
                record[field] = Find(upload.Body, field);
            }
            record["nextOrgName"] = OrgName(record.Value<string>("nextOrgCode"));
            return Ok(new JObject { { "queryNo", code }, { "busiData", record } });
        }
        #endregion
    }
}
