using System.Windows.Forms;
using System.IO;

namespace LannoZo
{
    public static class WebAddress
    {
        /// <summary>
        ///  如果路由变成完全地址，则前端的Router需要修改mode 为 history
        /// </summary>
        private static string _ScanForOutboundGetOffFrm;
        /// <summary>
        /// 如果路由变成完全地址，则前端的Router需要修改mode 为 history
        /// </summary>
        public static string ScanForOutboundGetOffFrm
        {
            get
            {
                return _ScanForOutboundGetOffFrm;
            }
            set
            {
                _ScanForOutboundGetOffFrm = value;
            }
        }
        /// <summary>
        /// Route read by GetRfidUrl. That method fills in "#/rfid/in" on first use if nothing was
        /// assigned.
        /// </summary>
        private static string _Rfid;
        public static string Rfid
        {
            get
            {
                return _Rfid;
            }
            set
            {
                _Rfid = value;
            }
        }
        /// <summary>
        /// Route read by GetBdfmUrl. No default is ever filled in, so it must be set before that
        /// URL is useful.
        /// </summary>
        private static string _Bdfm;
        public static string Bdfm
        {
            get
            {
                return _Bdfm;
            }
            set
            {
                _Bdfm = value;
            }
        }
        /// <summary>
        /// GetScanForAcceptPacketFrm overwrites this on every call, so a value assigned here never
        /// reaches that method's URL.
        /// </summary>
        private static string _ScanForAcceptPacketFrm;
        /// <summary>
        /// 如果路由变成完全地址，则前端的Router需要修改mode 为 history
        /// </summary>
        public static string ScanForAcceptPacketFrm
        {
            get
            {
                return _ScanForAcceptPacketFrm;
            }
            set
            {
                _ScanForAcceptPacketFrm = value;
            }
        }


        /// <summary>
        /// GetScanForAcceptPacketGetOnFrm fills this in only when it is null or empty, so an
        /// assigned route takes priority.
        /// </summary>
        private static string _ScanForAcceptPacketGetOnFrm;
        /// <summary>
        /// 如果路由变成完全地址，则前端的Router需要修改mode 为 history
        /// </summary>
        public static string ScanForAcceptPacketGetOnFrm
        {
            get
            {
                return _ScanForAcceptPacketGetOnFrm;
            }
            set
            {
                _ScanForAcceptPacketGetOnFrm = value;
            }
        }

        /// <summary>
        /// GetScanForGetOnFrm resets this to its fixed route on every call.
        /// </summary>
        private static string _ScanForGetOnFrm;
        /// <summary>
        /// 如果路由变成完全地址，则前端的Router需要修改mode 为 history
        /// </summary>
        public static string ScanForGetOnFrm
        {
            get
            {
                return _ScanForGetOnFrm;
            }
            set
            {
                _ScanForGetOnFrm = value;
            }
        }

        /// <summary>
        /// Gets a default only when empty, so an earlier assignment is kept.
        /// </summary>
        private static string _ScanForSixScanFrm;
        /// <summary>
        /// 如果路由变成完全地址，则前端的Router需要修改mode 为 history
        /// </summary>
        public static string ScanForSixScanFrm
        {
            get
            {
                return _ScanForSixScanFrm;
            }
            set
            {
                _ScanForSixScanFrm = value;
            }
        }

        /// <summary>
        /// GetScanForArriveCarFrm resets this to its fixed route on every call.
        /// </summary>
        private static string _ScanForArriveCarFrm;
        /// <summary>
        /// 如果路由变成完全地址，则前端的Router需要修改mode 为 history
        /// </summary>
        public static string ScanForArriveCarFrm
        {
            get
            {
                return _ScanForArriveCarFrm;
            }
            set
            {
                _ScanForArriveCarFrm = value;
            }
        }

        /// <summary>
        /// GetScanForResolveCarFrm resets this to its fixed route on every call.
        /// </summary>
        private static string _ScanForResolveCarFrm;
        /// <summary>
        /// 如果路由变成完全地址，则前端的Router需要修改mode 为 history
        /// </summary>
        public static string ScanForResolveCarFrm
        {
            get
            {
                return _ScanForResolveCarFrm;
            }
            set
            {
                _ScanForResolveCarFrm = value;
            }
        }

        /// <summary>
        /// GetScanForSealCarFrm resets this to its fixed route on every call.
        /// </summary>
        private static string _ScanForSealCarFrm;
        /// <summary>
        /// 如果路由变成完全地址，则前端的Router需要修改mode 为 history
        /// </summary>
        public static string ScanForSealCarFrm
        {
            get
            {
                return _ScanForSealCarFrm;
            }
            set
            {
                _ScanForSealCarFrm = value;
            }
        }

        /// <summary>
        /// GetScanForDepartFrm resets this to its fixed route on every call.
        /// </summary>
        private static string _ScanForDepartFrm;
        /// <summary>
        /// 如果路由变成完全地址，则前端的Router需要修改mode 为 history
        /// </summary>
        public static string ScanForDepartFrm
        {
            get
            {
                return _ScanForDepartFrm;
            }
            set
            {
                _ScanForDepartFrm = value;
            }
        }

        /// <summary>
        /// GetScanForWeighbridgeFrm resets this to its fixed route on every call.
        /// </summary>
        private static string _ScanForWeighbridgeFrm;
        /// <summary>
        /// 如果路由变成完全地址，则前端的Router需要修改mode 为 history
        /// </summary>
        public static string ScanForWeighbridgeFrm
        {
            get
            {
                return _ScanForWeighbridgeFrm;
            }
            set
            {
                _ScanForWeighbridgeFrm = value;
            }
        }

        /// <summary>
        /// Gets the default "#/print/reprint" only when empty.
        /// </summary>
        private static string _PackageReprint;
        public static string PackageReprint
        {
            get
            {
                return _PackageReprint;
            }
            set
            {
                _PackageReprint = value;
            }
        }
        /// <summary>
        /// Gets the default "#/about" only when empty.
        /// </summary>
        private static string _AboutFrm;
        public static string AboutFrm
        {
            get
            {
                return _AboutFrm;
            }
            set
            {
                _AboutFrm = value;
            }
        }
        private static string _PackagePrintFrm;
        public static string PackagePrintFrm
        {
            get
            {
                return _PackagePrintFrm;
            }
            set
            {
                _PackagePrintFrm = value;
            }
        }


        /// <summary>
        /// Route that GetPackagePrintFrm actually reads, with "#/print/packageprintnew" filled in
        /// when empty.
        /// </summary>
        private static string _PackagePrintFrmNew;
        public static string PackagePrintFrmNew
        {
            get
            {
                return _PackagePrintFrmNew;
            }
            set
            {
                _PackagePrintFrmNew = value;
            }
        }

        /// <summary>
        /// Has no default. If it is never assigned, GetFindNoTransCodeStatusViewAddress returns
        /// just the base page URL.
        /// </summary>
        private static string _FindNoTransCodeStatus;
        /// <summary>
        /// 如果路由变成完全地址，则前端的Router需要修改mode 为 history
        /// </summary>
        public static string FindNoTransCodeStatus
        {
            get
            {
                return _FindNoTransCodeStatus;
            }
            set
            {
                _FindNoTransCodeStatus = value;
            }
        }

        /// <summary>
        /// Gets the default "#/camera_apply/index" only when empty.
        /// </summary>
        private static string _CameraApplyFrm;
        /// <summary>
        /// 摄像头申请页面
        /// </summary>
        public static string CameraApplyFrm
        {
            get
            {
                return _CameraApplyFrm;
            }
            set
            {
                _CameraApplyFrm = value;
            }
        }
        /// <summary>
        /// Gets the default "#/print/inboundvirtualpacketprint" only when empty.
        /// </summary>
        private static string _InboundVirtualPacketPrint;
        /// <summary>
        /// 入站虚拟主单接货打印
        /// </summary>
        public static string InboundVirtualPacketPrint
        {
            get
            {
                return _InboundVirtualPacketPrint;
            }
            set
            {
                _InboundVirtualPacketPrint = value;
            }
        }

        /// <summary>
        /// Gets the default "#/basedatauploadandsearch" only when empty.
        /// </summary>
        private static string _BaseDataUploadAndSearch;
        public static string BaseDataUploadAndSearch
        {
            get
            {
                return _BaseDataUploadAndSearch;
            }
            set
            {
                _BaseDataUploadAndSearch = value;
            }
        }

        private static string _BaseUrl;
        /// <summary>
        /// 如果路由变成完全地址，则前端的Router需要修改mode 为 history
        /// </summary>
        public static string BaseUrl
        {
            get
            {
                return _BaseUrl;
            }
            set
            {
                _BaseUrl = value;
            }
        }

        /// <summary>
        /// Gets the default "#/loginfo/index" only when empty, in GetLogInfo.
        /// </summary>
        private static string _loginfo;
        public static string loginfo
        {
            get
            {
                return _loginfo;
            }
            set
            {
                _loginfo = value;
            }
        }


        /// <summary>
        /// Rebuilt on every call from the startup folder. Every other Get method prefixes this
        /// result, so changing it moves all screens at once.
        /// </summary>
        public static string GetBaseUrl()
        {
            // Path.Combine uses the platform separator. For a startup folder C:\App this gives
            // C:\App\static\index.html.
            var path = Path.Combine(System.Windows.Forms.Application.StartupPath, "static", "index.html");
            return(@"file://" + path);
        }

        public static string GetRfidUrl()
        {
            if (string.IsNullOrEmpty(Rfid))
                Rfid = "#/rfid/in";
            return GetBaseUrl() + Rfid;
        }
        public static string GetBdfmUrl()
        {
            // If Bdfm is null, C# string concatenation treats it as empty, so the result is only
            // the base page URL.
            return GetBaseUrl() + Bdfm;
        }
        public static string GetScanForOutboundGetOffFrm()
        {
            // The default is stored only when the property is empty, so a route assigned
            // beforehand is returned unchanged.
            if (string.IsNullOrEmpty(ScanForOutboundGetOffFrm))
                ScanForOutboundGetOffFrm = "#/scanforoutbound_getoff/index";

            return GetBaseUrl() + ScanForOutboundGetOffFrm;
        }
        public static string GetScanForAcceptPacketFrm()
        {
            // Assigned unconditionally, so this call always yields the same route regardless of
            // earlier assignments.
            ScanForAcceptPacketFrm = "#/scanforacceptpacket/index";

            return GetBaseUrl() + ScanForAcceptPacketFrm;
        }
        public static string GetScanForGetOnFrm()
        {
            // Unconditional assignment. Any route set earlier is replaced by
            // "#/scanforgetonnew/index".
            ScanForGetOnFrm = "#/scanforgetonnew/index";

            return GetBaseUrl() + ScanForGetOnFrm;
        }
        public static string GetPackageReprint()
        {
            // Lazy default, kept for later calls once it has been stored.
            if (string.IsNullOrEmpty(PackageReprint))
                PackageReprint = "#/print/reprint";

            return GetBaseUrl() + PackageReprint;
        }
        public static string GetScanForSixScanFrm()
        {
            // Replaced only when null or empty.
            if (string.IsNullOrEmpty(ScanForSixScanFrm))
                ScanForSixScanFrm = "#/scanforsixscan/index";

            return GetBaseUrl() + ScanForSixScanFrm;
        }
        public static string GetScanForWeighbridgeFrm()
        {
            // Unconditional assignment, so the weighbridge URL is fixed.
            ScanForWeighbridgeFrm = "#/scanforweighbridgenew/index";

            return GetBaseUrl() + ScanForWeighbridgeFrm;
        }
        public static string GetScanForArriveCarFrm()
        {
            // Unconditional assignment, so the arrive-car URL is fixed.
            ScanForArriveCarFrm = "#/scanforarrivecarnew/index";

            return GetBaseUrl() + ScanForArriveCarFrm;
        }
        public static string GetScanForResolveCarFrm()
        {
            // Unconditional assignment, so the resolve-car URL is fixed.
            ScanForResolveCarFrm = "#/scanforresolvecarnew/index";

            return GetBaseUrl() + ScanForResolveCarFrm;
        }
        public static string GetScanForSealCarFrm()
        {
            // Unconditional assignment, so the seal-car URL is fixed.
            ScanForSealCarFrm = "#/scanforsealcarnew/index";

            return GetBaseUrl() + ScanForSealCarFrm;
        }
        public static string GetScanForDepartFrm()
        {
            // Unconditional assignment, so the depart URL is fixed.
            ScanForDepartFrm = "#/scanfordepartnew/index";

            return GetBaseUrl() + ScanForDepartFrm;
        }
        public static string GetAboutFrm()
        {
            // Lazy default, persisted in AboutFrm.
            if (string.IsNullOrEmpty(AboutFrm))
                AboutFrm = "#/about";
            return GetBaseUrl() + AboutFrm;
        }

        public static string GetScanForAcceptPacketGetOnFrm()
        {
            // Lazy default. A caller may set another route before the first call to change the
            // page.
            if (string.IsNullOrEmpty(ScanForAcceptPacketGetOnFrm))
                ScanForAcceptPacketGetOnFrm = "#/scanforacceptpacketgeton/index";

            return GetBaseUrl() + ScanForAcceptPacketGetOnFrm;
        }
        public static string GetPackagePrintFrm()
        {
            // Checks and builds from PackagePrintFrmNew, so only that property affects this URL.
            if (string.IsNullOrEmpty(PackagePrintFrmNew))
                PackagePrintFrmNew = "#/print/packageprintnew";
            return GetBaseUrl() + PackagePrintFrmNew;
        }

        public static string GetFindNoTransCodeStatusViewAddress()
        {
            // No default is applied. A null route concatenates as empty and leaves only the base
            // page URL.
            return GetBaseUrl() + FindNoTransCodeStatus;
        }

        public static string GetCameraApply()
        {
            // Lazy default, persisted in CameraApplyFrm.
            if (string.IsNullOrEmpty(CameraApplyFrm))
                CameraApplyFrm = "#/camera_apply/index";
            return GetBaseUrl() + CameraApplyFrm;
        }
        public static string GetInboundVirtualPacketPrintFrm()
        {
            // Lazy default, persisted in InboundVirtualPacketPrint.
            if (string.IsNullOrEmpty(InboundVirtualPacketPrint))
                InboundVirtualPacketPrint = "#/print/inboundvirtualpacketprint";
            return GetBaseUrl() + InboundVirtualPacketPrint;
        }

        public static string GetBaseDataUploadAndSearchFrm()
        {
            // Lazy default. This route has no "/index" segment, unlike most others here.
            if (string.IsNullOrEmpty(BaseDataUploadAndSearch))
                BaseDataUploadAndSearch = "#/basedatauploadandsearch";
            return GetBaseUrl() + BaseDataUploadAndSearch;
        }

        public static string GetLogInfo()
        {
            // Lazy default, persisted in loginfo.
            if (string.IsNullOrEmpty(loginfo))
                loginfo = "#/loginfo/index";

            // The result follows the same pattern as the rest: the file URL of index.html with
            // "#/loginfo/index" appended by default.
            return GetBaseUrl() + loginfo;
        }
    }
}
