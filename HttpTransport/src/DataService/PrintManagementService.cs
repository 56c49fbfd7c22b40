/*
 * Manages print businesses and their template files on a remote gateway, and reads the print and
 * client configuration that the gateway serves. Listing, adding, deleting and config reads go
 * through HttpHelp with the shared HttpHelp.ServerHttpClient and a relative route. Template
 * upload, replacement and download build an absolute http URL from the server IP and port in
 * ToolsSystemConfig and use a WebClient that is created per call and then disposed. Apart from the
 * download, a response counts as success only when it parses as a JSON object whose respcode is
 * "000". AddBusiness chains two calls: it creates the business, then passes the returned id to
 * UploadTemplate.
 */
using common;
using HttpTransport;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using static HttpTransport.DataService.PrintManagementService;

namespace HttpTransport.DataService
{
    public class PrintManagementService
    {
        /// <summary>
        /// One business row built from a searchBusiness item; only the first entry of that item's
        /// "list" array supplies the template fields.
        /// </summary>
        public class PrintBusinessModel
        {
            public string ID { get; set; }
            public string Name { get; set; }
            /// <summary>
            /// Null when the item's "list" array is empty.
            /// </summary>
            public string TemplateID { get; set; }
            public string TemplateName { get; set; }
            /// <summary>
            /// Filled by Convert.ToDateTime, which gives DateTime.MinValue when "createTime" is
            /// missing or null.
            /// </summary>
            public DateTime CreateTime { get; set; }
            public string Type { get; set; }
        }
        /// <summary>
        /// 客户端打印配置
        /// </summary>
        public class BusinessTypeModel
        {
            public string Name { get; set; }

            /// <summary>
            /// Stays "" for the fallback entries that GetBusinessTypeList adds itself.
            /// </summary>
            public string Key { get; set; } = "";

            /// <summary>
            /// Filled only one level deep: child entries get no Childen list of their own, so it
            /// stays null on them.
            /// </summary>
            public List<BusinessTypeModel> Childen { get; set; }
        }
        /// <summary>
        /// 客户端配置
        /// </summary>
        public class ClientConfigModel
        {
            /// <summary>
            /// Read from each element of the "obj" array in the getClientConfig response.
            /// </summary>
            public string Key { get; set; }

            public string Value { get; set; }

            public string Des { get; set; }
        }
        /// <summary>
        /// 异步获取所有打印业务列表
        /// </summary>
        /// <returns></returns>
        public void GetAllPrintBusinessAsync(Action<ApiReturnModel<List<PrintBusinessModel>>> callBack)
        {
            // An exception raised while starting the request is only logged, and callBack is not
            // invoked in that case.
            try
            {
                var businessList = new List<PrintBusinessModel>();
                var ger = "Norrarel_BusiGateway/api/searchBusiness";
                HttpHelp.GetAsync(HttpHelp.ServerHttpClient, ger, new Dictionary<string, object>(), (result) =>
                {
                    // The "as" cast turns any result that is not a JObject into null, which sends
                    // it to the failure branch.
                    JObject data = result as JObject;

                    // "000".Equals is called on the literal, so a missing respcode compares false
                    // instead of throwing.
                    if (data != null && "000".Equals(data.Value<string>("respcode")))
                    {
                        JArray dataArr = data.Value<JArray>("data");
                        foreach (JToken o in dataArr)
                        {
                            var modle = new PrintBusinessModel()
                            {
                                ID = o.Value<string>("id"),
                                Name = o.Value<string>("name"),
                                CreateTime = Convert.ToDateTime(o.Value<string>("createTime")),
                                Type = o.Value<string>("type")
                            };

                            // Only listData[0] is read: for a list of two templates, the second
                            // one is dropped.
                            JArray listData = o.Value<JArray>("list");
                            if (listData.Count > 0)
                            {
                                modle.TemplateID = listData[0].Value<string>("id");
                                modle.TemplateName = listData[0].Value<string>("name");
                            }
                            businessList.Add(modle);
                        }

                        // Items keep the order of the server's "data" array.
                        callBack(new ApiReturnModel<List<PrintBusinessModel>>()
                        {
                            Data = businessList,
                            Sucessed = true
                        });
                    }
                    else
                    {
                        // The failure result carries a fixed message, not the server's response
                        // text.
                        callBack(new ApiReturnModel<List<PrintBusinessModel>>()
                        {
                            Sucessed = false,
                            Message = "接口报错"
                        });
                    }
                });

            }
            catch (Exception ex)
            {
                LogHelper.PrintWriteLog($"GetAllPrintBusinessAsync error {ex}");
            }
        }

        /// <summary>
        /// Blocking counterpart of GetAllPrintBusinessAsync with the same parsing; here an
        /// exception is returned as Message with Sucessed false rather than logged.
        /// </summary>
        public ApiReturnModel<List<PrintBusinessModel>> GetAllPrintBusiness()
        {
            try
            {
                var businessList = new List<PrintBusinessModel>();
                var ger = "Norrarel_BusiGateway/api/searchBusiness";
                // The final argument is false, as in every call here except GetClientConfigList,
                // which passes its isWcs parameter.
                JObject data = HttpHelp.Get(HttpHelp.ServerHttpClient, ger, new Dictionary<string, object>(),false) as JObject;
                if (data != null && "000".Equals(data.Value<string>("respcode")))
                {
                    JArray dataArr = data.Value<JArray>("data");
                    foreach (JToken o in dataArr)
                    {
                        var modle = new PrintBusinessModel()
                        {
                            ID = o.Value<string>("id"),
                            Name = o.Value<string>("name"),
                            CreateTime = Convert.ToDateTime(o.Value<string>("createTime")),
                            Type = o.Value<string>("type")
                        };

                        JArray listData = o.Value<JArray>("list");
                        if (listData.Count > 0)
                        {
                            modle.TemplateID = listData[0].Value<string>("id");
                            modle.TemplateName = listData[0].Value<string>("name");
                        }
                        businessList.Add(modle);
                    }

                    return new ApiReturnModel<List<PrintBusinessModel>>()
                    {
                        Data = businessList,
                        Sucessed = true
                    };
                }
                else
                {
                    return new ApiReturnModel<List<PrintBusinessModel>>()
                    {
                        Sucessed = false,
                        Message = "接口报错"
                    };
                }
            }
            catch (Exception ex)
            {
                return new ApiReturnModel<List<PrintBusinessModel>>()
                {
                    Sucessed = false,
                    Message = ex.Message
                };
            }
        }

        /// <summary>
        /// Creates the business from name and type, then uploads the template file under the new
        /// id; Data combines the inputs with the two ids the server returned.
        /// </summary>
        public ApiReturnModel<PrintBusinessModel> AddBusiness(string businessName, string businessType, string templateName, string templatePath)
        {
            try
            {
                var ger = "Norrarel_BusiGateway/api/addBusiness";

                string businessId = null;

                var gmrr = new Dictionary<string, object>();
                gmrr.Add("name", businessName);
                gmrr.Add("type", businessType);

                JObject data = HttpHelp.Get(HttpHelp.ServerHttpClient, ger, gmrr, false) as JObject;

                if (data != null && "000".Equals(data.Value<string>("respcode")))
                {
                    // The new business id is read from the object at data.id, and UploadTemplate's
                    // business id query parameter depends on it.
                    businessId = data.Value<JObject>("data").Value<string>("id");
                    // The upload runs only after a "000" reply, so a failed create never reaches
                    // the file transfer.
                    var result = this.UploadTemplate(businessId, templateName, templatePath);

                    if (result.Sucessed)
                    {
                        return new ApiReturnModel<PrintBusinessModel>()
                        {
                            Sucessed = true,
                            Data = new PrintBusinessModel()
                            {
                                ID = businessId,
                                Name = businessName,
                                TemplateID = result.Data,
                                Type = businessType,
                                TemplateName = templateName
                            }
                        };
                    }
                    else
                    {
                        // Only Message is set on these failure paths; the upload's message is
                        // passed through unchanged.
                        return new ApiReturnModel<PrintBusinessModel>()
                        {
                            Message = result.Message
                        };
                    }
                }
                else
                {
                    return new ApiReturnModel<PrintBusinessModel>()
                    {
                        Message = "接口报错"
                    };
                }

            }
            catch (Exception ex)
            {
                return new ApiReturnModel<PrintBusinessModel>()
                {
                    Message = ex.Message
                };
            }
        }

        /// <summary>
        /// Deletes by id; Data mirrors the outcome, true only on a "000" reply.
        /// </summary>
        public ApiReturnModel<bool> DeleteBusiness(string id)
        {
            try
            {
                var ger = "Norrarel_BusiGateway/api/deleteBusiness";
                var gmrr = new Dictionary<string, object>()
                {
                    {"id",id}
                };

                JObject data = HttpHelp.Get(HttpHelp.ServerHttpClient, ger, gmrr,false) as JObject;

                if (data != null && "000".Equals(data.Value<string>("respcode")))
                {
                    return new ApiReturnModel<bool>()
                    {
                        Sucessed = true,
                        Data = true
                    };
                }
                else
                {
                    return new ApiReturnModel<bool>()
                    {
                        Message = "接口报错",
                        Data = false
                    };
                }
            }
            catch (Exception ex)
            {
                return new ApiReturnModel<bool>()
                {
                    Message = ex.Message,
                    Data = false
                };
            }
        }

        /// <summary>
        /// Posts the file at templatePath to the upload route and, on "000", returns the new
        /// template id in Data.
        /// </summary>
        public ApiReturnModel<string> UploadTemplate(string businessId, string templateName, string templatePath)
        {
            try
            {        
                // The client is created per call, and the using block disposes it on both normal
                // exit and exception.
                var client = new System.Net.WebClient();
                // DefaultCredentials makes the client answer an authentication challenge with the
                // running process's Windows credentials.
                client.Credentials = System.Net.CredentialCache.DefaultCredentials;
                using (var wb = client)
                {
                    wb.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    // ToolsSystemConfig.GetConfig() is read at each call, so a change to the
                    // configured server IP or port applies to the next upload; businessId and
                    // templateName go into the query string.
                    var response = wb.UploadFile(new Uri($"http://{ToolsSystemConfig.GetConfig().ServerConfig.ServerIP}:{ToolsSystemConfig.GetConfig().ServerConfig.ServerPort}/Norrarel_BusiGateway/api/upload?businessId={businessId}&templateName={templateName}&&type={""}"), "POST", templatePath);

                    // The reply bytes are decoded as UTF-8 before parsing, and a body that is not
                    // JSON throws into the catch below.
                    var string1 = Encoding.UTF8.GetString(response);
                    JObject data = Newtonsoft.Json.JsonConvert.DeserializeObject<JObject>(string1);
                    if (data != null && "000".Equals(data.Value<string>("respcode")))
                    {
                        JObject jData = data.Value<JObject>("data");
                        // Data is the id found at data.id in the reply, and AddBusiness stores it
                        // as TemplateID.
                        return new ApiReturnModel<string>()
                        {
                            Sucessed = true,
                            Data = jData.Value<string>("id")
                        };
                    }
                    else
                    {
                        return new ApiReturnModel<string>()
                        {
                            Message = "上传模板接口报错"
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                return new ApiReturnModel<string>()
                {
                    Message = ex.Message
                };
            }
        }

        /// <summary>
        /// Replaces the file of an existing template id through the same WebClient flow; unlike
        /// UploadTemplate, no id is read back.
        /// </summary>
        public ApiReturnModel<bool> UpdateTemplate(string id, string templateName, string templatePath)
        {
            try
            {
                var client = new System.Net.WebClient();
                client.Credentials = System.Net.CredentialCache.DefaultCredentials;
                using (var wb = client)
                {
                    wb.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    var response = wb.UploadFile(new Uri($"http://{ToolsSystemConfig.GetConfig().ServerConfig.ServerIP}:{ToolsSystemConfig.GetConfig().ServerConfig.ServerPort}/Norrarel_BusiGateway/api/updateFile?id={id}&templateName={templateName}"), "POST", templatePath);

                    var string1 = Encoding.UTF8.GetString(response);
                    JObject data = Newtonsoft.Json.JsonConvert.DeserializeObject<JObject>(string1);
                    if (data != null && "000".Equals(data.Value<string>("respcode")))
                    {
                        return new ApiReturnModel<bool>()
                        {
                            Sucessed = true,
                            Data = true
                        };
                    }
                    else
                    {
                        return new ApiReturnModel<bool>()
                        {
                            Message = "更新接口报错"
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                return new ApiReturnModel<bool>()
                {
                    Message = ex.Message
                };
            }
        }

        /// <summary>
        /// The parameter order is the target file path, then the template id, which is the reverse
        /// of the other template methods.
        /// </summary>
        public ApiReturnModel<bool> DownLoadTemplate(string templatePath, string id)
        {
            try
            {        
                var client = new System.Net.WebClient();
                client.Credentials = System.Net.CredentialCache.DefaultCredentials;
                using (var wb = client)
                {
                    wb.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    string disFilePath = $"http://{ToolsSystemConfig.GetConfig().ServerConfig.ServerIP}:{ToolsSystemConfig.GetConfig().ServerConfig.ServerPort}/Norrarel_BusiGateway/api/downloadFile?id={id}";

                    // Writes the server's reply body to templatePath.
                    wb.DownloadFile(disFilePath, templatePath);

                    // Success here means only that DownloadFile did not throw, because the body is
                    // not parsed for a respcode.
                    return new ApiReturnModel<bool>()
                    {
                        Sucessed = true,
                        Data = true
                    };
                }
            }
            catch (Exception ex)
            {
                return new ApiReturnModel<bool>()
                {
                    Message = ex.Message
                };
            }
        }

        /// <summary>
        /// Reads the "print" tree from getClientConfig; the result always has Sucessed true and
        /// never returns an empty list.
        /// </summary>
        public ApiReturnModel<List<BusinessTypeModel>> GetBusinessTypeList()
        {
            var result = new List<BusinessTypeModel>();
            try
            {
                var ger = "Norrarel_BusiGateway/api/getClientConfig";
                JObject data = HttpHelp.Get(HttpHelp.ServerHttpClient, ger, new Dictionary<string, object>(), false) as JObject;

                if (data != null && "000".Equals(data.Value<string>("respcode")))
                {
                    // This reads data.print, while GetClientConfigList reads data.obj from the
                    // same route.
                    JArray dataArr = data.Value<JObject>("data").Value<JArray>("print");
                    foreach (JToken A1 in dataArr)
                    {
                        var typeModel = new BusinessTypeModel()
                        {
                            Key = A1.Value<string>("key"),
                            Name = A1.Value<string>("name"),
                            Childen = new List<BusinessTypeModel>(),

                        };
                        // "child" is optional, and without it the entry keeps an empty Childen
                        // list.
                        if (A1.Value<JArray>("child") != null)
                        {
                            foreach (JToken B1 in A1.Value<JArray>("child"))
                            {
                                typeModel.Childen.Add(new BusinessTypeModel()
                                {
                                    Key = B1.Value<string>("key"),
                                    Name = B1.Value<string>("name"),
                                });
                            }
                        }

                        result.Add(typeModel);
                    }
                }
            }
            catch (Exception ex)
            {
                // Entries added before an exception are kept, so a failure partway through the
                // array returns a partial list and skips the fallback.
                LogHelper.PrintWriteLog($"GetBusinessTypeList error {ex}");
            }
            // The fallback applies after an exception with no entries, a reply other than "000",
            // or an empty "print" array: two fixed named entries, each with an empty Childen and
            // Key "".
            if (result.Count == 0)
            {
                result.Add(new BusinessTypeModel()
                {
                    Name = "包签打印",
                    Childen = new List<BusinessTypeModel>(),

                });
                result.Add(new BusinessTypeModel()
                {
                    Name = "地磅打印",
                    Childen = new List<BusinessTypeModel>(),

                });
            }
            return new ApiReturnModel<List<BusinessTypeModel>>()
            {
                Data = result,
                Sucessed = true
            };
        }

        /// <summary>
        /// Static, and it has no try block, so parse or transport exceptions reach the caller; any
        /// reply other than "000" yields an empty list.
        /// </summary>
        public static List<ClientConfigModel> GetClientConfigList(bool isWcs=true)
        {
            var result = new List<ClientConfigModel>();
            var ger = "Norrarel_BusiGateway/api/getClientConfig";
            // isWcs defaults to true and is passed through unchanged as HttpHelp.Get's last
            // argument.
            JObject data = HttpHelp.Get(HttpHelp.ServerHttpClient,ger, new Dictionary<string, object>(), isWcs) as JObject;

            if (data != null && "000".Equals(data.Value<string>("respcode")))
            {
                // Each element of data.obj becomes one ClientConfigModel; missing fields become
                // null.
                JArray dataArr = data.Value<JObject>("data").Value<JArray>("obj");
                foreach (JToken A1 in dataArr)
                {
                    result.Add(new ClientConfigModel()
                    {
                        Key = A1.Value<string>("key"),
                        Value = A1.Value<string>("value"),
                        Des = A1.Value<string>("des")
                    });
                }
            }
            return result;
        }
    }
}
