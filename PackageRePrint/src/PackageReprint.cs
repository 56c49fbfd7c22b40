/*
 * Reprints package labels on the system default printer using FastReport. Each public method of
 * C_PackageReprint copies fields from a QueryBagInfoResponse into one DataTable row named "data"
 * and puts it in a DataSet. It then loads a template from PrinterCore by a name built from the
 * response, registers the data and prints. Both methods set IsPrinting for the length of the call
 * and report the outcome as a PrintResult instead of throwing. A "_100x70" suffix on the template
 * name picks the smaller paper layout.
 */
using System.Collections.Generic;
using System;
using System.Data;
using common;
using Newtonsoft.Json;
using LannoZo;
using System.IO;
using FastReport;
using Global;
using HttpTransport;
using System.Drawing.Printing;
using System.Reflection;
using NORRAREL.Automation.Model.HttpModel;

namespace PackageRePrint
{
    public class C_PackageReprint
    {
        /// <summary>
        /// Compared exactly against codeObject.paperSize. Any other value, including null or a
        /// different case, selects the base template name without a suffix.
        /// </summary>
        const string Paper_100x70 = "100x70";

        /// <summary>
        /// Set true at the start of each print method and reset in its finally block, so it reads
        /// true only while a call is running. Nothing in this class checks it before starting a
        /// print.
        /// </summary>
        public bool IsPrinting = false;

        /// <summary>
        /// 进出港包签补打显示的是新包签（包签对象自有几个字段）
        /// </summary>
        /// <returns></returns>
        public PrintResult InboundVirtualPacketPrint(QueryBagInfoResponse codeObject)
        {
            try
            {
                IsPrinting = true;
                // ext1 and ext2 of the response become the package name and subdivision code here,
                // while the other fields map by meaning.
                InboundVirtualPacketPrintModel inboundVirtualPacketPrintModel = new InboundVirtualPacketPrintModel
                {
                    CenName = codeObject.createOrgName,
                    PackageName = codeObject.ext1,
                    SubdivisionCode = codeObject.ext2,
                    UnpackOrgCode = codeObject.takeApartOrgCode,
                    UnpackOrgName = codeObject.takeApartOrgName,
                    WayBillNo = codeObject.waybillNo
                };
                LogHelper.PrintWriteLog("虚拟包签补打" + inboundVirtualPacketPrintModel.CenName + "打印开始：");
                try
                {
                    LogHelper.PrintWriteLog("虚拟包签开始打印：SrcOrgCode：" + inboundVirtualPacketPrintModel.CenName + "  PrintTime：" + DateTime.Now.ToString("yyyy-MM-dd") + "  WayBillNo：" + inboundVirtualPacketPrintModel.WayBillNo + "  PackageName：" + inboundVirtualPacketPrintModel.PackageName + "  UnpackOrgName：" + inboundVirtualPacketPrintModel.UnpackOrgName + "  UnpackOrgCode：" + inboundVirtualPacketPrintModel.UnpackOrgCode+ "SubdivisionCode：" + inboundVirtualPacketPrintModel.SubdivisionCode);
                    // RegisterData registers each table of the DataSet under its TableName, so the
                    // template's references depend on this name and on the column names below.
                    DataTable table = new DataTable { TableName = "data" };
                    table.Columns.Add("SrcOrgCode", typeof(string));
                    table.Columns.Add("PrintTime", typeof(string));
                    table.Columns.Add("WayBillNo", typeof(string));
                    table.Columns.Add("PackageName", typeof(string));
                    table.Columns.Add("UnpackOrgName", typeof(string));
                    table.Columns.Add("UnpackOrgCode", typeof(string));
                    table.Columns.Add("SubdivisionCode", typeof(string));
                    DataRow row = table.NewRow();
                    // The ?? "" fallbacks store an empty string instead of a null for fields
                    // missing from the response.
                    row["SrcOrgCode"] = inboundVirtualPacketPrintModel.CenName ?? "";
                    row["PrintTime"] = DateTime.Now.ToString("yyyy-MM-dd") ?? "";
                    row["WayBillNo"] = inboundVirtualPacketPrintModel.WayBillNo ?? "";
                    row["PackageName"] = inboundVirtualPacketPrintModel.PackageName ?? "";
                    row["UnpackOrgName"] = inboundVirtualPacketPrintModel.UnpackOrgName ?? "";
                    row["UnpackOrgCode"] = inboundVirtualPacketPrintModel.UnpackOrgCode ?? "";
                    table.Rows.Add(row);


                    var WebHandler = new Report();
                    MemoryStream ms = null;
                    // For example, paperSize "100x70" gives
                    // "InboundVirtualPacketLabelNormalNew_100x70", and any other size gives the
                    // name without the suffix.
                    string templateName = "InboundVirtualPacketLabelNormalNew" + (codeObject.paperSize == Paper_100x70 ? "_100x70" : string.Empty);
                    // The template bytes are read by Load, so the stream can be disposed as soon
                    // as loading finishes.
                    using (MemoryStream m = new MemoryStream(PrinterCore.GetTemplateResourceContent(templateName)))
                    {
                        WebHandler.Load(m);//加载的模板流可以来源于FTP,数据库等等任何场合；
                    }
                    var ds = new DataSet();
                    ds.Tables.Add(table);

                    var defaultPrint = new PrintDocument();
                    // The PrinterSettings of a fresh PrintDocument start out on the system default
                    // printer, which is how the default printer name is found.
                    string printName = defaultPrint.PrinterSettings.PrinterName;     //获取系统默认打印机名字
                    WebHandler.PrintSettings.Printer = printName; //你可以指定你默认的打印机
                    // Prints every page of the report, with no page-number filter.
                    WebHandler.PrintSettings.PageRange = PageRange.All;
                    WebHandler.PrintSettings.PageNumbers = "";
                    //报表已经加入数据源
                    WebHandler.RegisterData(ds);
                    WebHandler.Print(); //直接打印报表
                    WebHandler.Dispose();
                    table.Dispose();
                    ds.Dispose();
                    ms?.Dispose();
                    LogHelper.PrintWriteLog("虚拟包签补打结束：WayBillNo：" + inboundVirtualPacketPrintModel.WayBillNo + ",模板为:" + templateName);
                }
                catch (Exception ex)
                {
                    // A failure while building the table, loading or printing is logged in full,
                    // but only ex.Message is returned to the caller.
                    LogHelper.PrintWriteLog(string.Format("虚拟包签补打出错：{0}", ex));
                    return new PrintResult { Result = false, Message = ex.Message };
                }
                // Pauses briefly after a successful print before logging the end and returning
                // success.
                System.Threading.Thread.Sleep(10);
                LogHelper.PrintWriteLog("虚拟包签补打" + inboundVirtualPacketPrintModel.CenName + "打印结束");
                return new PrintResult { Result = true, Message = "" };

            }
            catch (Exception ex)
            {
                // Catches failures that happen before the inner try, such as a null codeObject
                // while the model is built. These return the full exception text.
                LogHelper.PrintWriteLog(string.Format("虚拟包签补打1出错：{0}", ex));
                return new PrintResult { Result = false, Message = ex + "" };
            }
            finally
            {
                IsPrinting = false;
            }
        }

        /// <summary>
        /// 进出港包签补打显示的是新包签（包签对象自有几个字段），改用新的数据源
        /// </summary>
        /// <returns></returns>
        public PrintResult PacketPrint(QueryBagInfoResponse codeObject)
        {
            try
            {
                IsPrinting = true;
                // Unlike the virtual label, this label reads packageName and expireDatetime from
                // the response.
                PacketPrintModel packetPrintModel = new PacketPrintModel()
                {
                    PackageName = codeObject.packageName,
                    ExpireDateTime = codeObject.expireDatetime,
                    WaybillNo = codeObject.waybillNo,
                    UnBagOrgCode = codeObject.takeApartOrgCode,
                    UnBagOrgName = codeObject.takeApartOrgName
                };

                LogHelper.PrintWriteLog("补打开始构造模板数据源，包签号：" + packetPrintModel.WaybillNo);
                DataTable table = new DataTable { TableName = "data" };

                // Splits the combined name on '-'. For example, "ABC-12" gives PackageName "ABC"
                // and Datoubi "12". A name without a dash leaves Datoubi null, and any parts after
                // the second are dropped.
                var pnString = packetPrintModel.PackageName.Split('-');

                DateTime dt = new DateTime();
                string endDate = "";
                // A parseable expiry is reduced to its yyyy-MM-dd date. Unparseable text is
                // printed as received, and a null expiry fails TryParse and stays null.
                if (DateTime.TryParse(packetPrintModel.ExpireDateTime, out dt))
                {
                    endDate = dt.ToString("yyyy-MM-dd");
                }
                else
                {
                    endDate = packetPrintModel.ExpireDateTime;
                }

                // The source org comes from the logged-in user's org, not from the response. The
                // print date and time are taken from the local clock at this moment.
                PrintSourceData parms = new PrintSourceData
                {
                    WayBillNo = packetPrintModel.WaybillNo,
                    PrintDate = DateTime.Today.ToString("yyyy-MM-dd"),
                    PrintTime = DateTime.Now.ToString("HH:mm"),
                    UnpackOrgCode = packetPrintModel.UnBagOrgCode,
                    UnpackOrgName = packetPrintModel.UnBagOrgName,
                    SrcOrgCode = GlobalConfig.LoginInfoData.orgCode,
                    PackageName = pnString.Length > 0 ? pnString[0] : null,
                    Datoubi = pnString.Length > 1 ? pnString[1] : null,
                    EndDate = endDate
                };

                // The short keys mn, dtb, dest and src become a compact JSON object in Info, with
                // null values written as JSON null.
                var dic = new Dictionary<string, string>()
                {
                    { "mn", parms.WayBillNo },{ "dtb" , parms.Datoubi},{"dest",parms.UnpackOrgCode},{"src",parms.SrcOrgCode}
                };

                parms.Info = JsonConvert.SerializeObject(dic);
                // Columns are built by reflection from PrintSourceData, so adding or renaming one
                // of its properties changes the column names the template sees.
                foreach (PropertyInfo propertyInfo in parms.GetType().GetProperties())
                {
                    table.Columns.Add(propertyInfo.Name);
                }
                DataRow row = table.NewRow();
                // Fills the single row in the same property order, one cell per column added
                // above.
                foreach (PropertyInfo propertyInfo in parms.GetType().GetProperties())
                {
                    row[propertyInfo.Name] = propertyInfo.GetValue(parms);
                }
                table.Rows.Add(row);

                var ds = new DataSet();
                ds.Tables.Add(table);
                LogHelper.PrintWriteLog("补打构造打印数据结束");
                var report = new Report();


                //判断此结果是否为航空件
                string templateName = (codeObject.packageType == "HK" && codeObject.productType == "普通" ? "航空" : codeObject.productType) + (codeObject.paperSize == Paper_100x70 ? "_100x70" : string.Empty);
                var content = PrinterCore.GetTemplateResourceContent(templateName);
                // A missing template is only logged here. The null content then makes the
                // MemoryStream constructor throw inside the try below, which returns a failed
                // result.
                if (content == null)
                {
                    LogHelper.PrintWriteLog("打印队列模块=》模板" + templateName + "不存在");
                }
                try
                {
                    LogHelper.PrintWriteLog("补打获取模板：" + templateName);
                    using (MemoryStream m = new MemoryStream(content))
                    {
                        report.Load(m);//加载的模板流可以来源于FTP,数据库等等任何场合；
                    }
                    LogHelper.PrintWriteLog("补打获取数据 且 FastReport加载成功");

                    var defaultPrint = new PrintDocument();
                    string printName = defaultPrint.PrinterSettings.PrinterName;     //获取系统默认打印机名字
                    report.PrintSettings.Printer = printName; //你可以指定你默认的打印机
                    report.RegisterData(ds);
                    // Binds each DataBand in the template to the registered data source with the
                    // same name as the band, and enables that source so the band prints the row.
                    foreach (object obj in report.AllObjects)
                    {
                        if (obj is DataBand dataBand)
                        {
                            dataBand.DataSource = report.GetDataSource(dataBand.Name);
                            report.GetDataSource(dataBand.Name).Enabled = true;
                        }
                    }
                    // Prints straight to the chosen printer with no dialog shown to the user.
                    report.PrintSettings.ShowDialog = false;
                    LogHelper.PrintWriteLog("补打向模板中填充数据成功，开始打印");
                    report.Print(); //直接打印报表
                }
                catch (Exception ex)
                {
                    LogHelper.PrintWriteLog("补打过程中出现异常：" + ex);
                    return new PrintResult { Result = false, Message = ex + "" };
                }
                finally
                {
                    // The report is disposed on both the success and the failure path.
                    report.Dispose();
                }
                return new PrintResult { Result = true, Message = "" };
            }
            catch (Exception ex)
            {
                // Catches failures outside the print block, such as a null PackageName in the
                // Split call or a null codeObject.
                LogHelper.PrintWriteLog(string.Format("打印出错：{0}", ex));
                return new PrintResult { Result = false, Message = ex + "" };
            }
            finally
            {
                IsPrinting = false;
            }
        }
    }

    /// <summary>
    /// Outcome returned by both print methods. Result is false on failure, with exception text in
    /// Message, and true with an empty Message on success.
    /// </summary>
    public class PrintResult
    {
        public bool Result { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// Its property names become the DataTable column names in PacketPrint, so they must match the
    /// fields used in the templates.
    /// </summary>
    public class PrintSourceData
    {
        public string WayBillNo { get; set; }
        public string PrintDate { get; set; }
        public string PrintTime { get; set; }
        public string UnpackOrgCode { get; set; }
        public string UnpackOrgName { get; set; }
        public string SrcOrgCode { get; set; }
        public string PackageName { get; set; }
        public string Datoubi { get; set; }
        public string EndDate { get; set; }
        public string Info { get; set; }
    }

    /// <summary>
    /// Intermediate copy of the response fields that PacketPrint reads before it builds the print
    /// source.
    /// </summary>
    public class PacketPrintModel
    {
        public string UnBagOrgCode { get; set; }
        public string UnBagOrgName { get; set; }
        public string PackageName { get; set; }
        public string WaybillNo { get; set; }
        public string Key { get; set; }
        public string RecordId { get; set; }
        public string ExpireDateTime { get; set; }
    }

    /// <summary>
    /// Holds the response fields for the virtual label. CenName is written to the SrcOrgCode
    /// column.
    /// </summary>
    public class InboundVirtualPacketPrintModel
    {
        public string CenName { get; set; }
        public string WayBillNo { get; set; }
        public string PackageName { get; set; }
        public string UnpackOrgName { get; set; }
        public string UnpackOrgCode { get; set; }
        public string SubdivisionCode { get; set; }
    }
}
