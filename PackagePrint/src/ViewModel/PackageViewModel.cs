/*
 * Keeps a bindable list of package labels for an organisation and fills it from an HTTP query. The
 * public Load, SearchPackage, RefreshPackageList and LoadPackageList entry points all run the same
 * private GetPackageList. GetPackageList first drops unselected rows, then builds a request from
 * the static OrgCode and PackageType and the instance search fields. It adds rows not already
 * listed by ID, and each add is marshalled onto the first open form's UI thread. OrgCode and
 * PackageType are static, so every instance shares them.
 */
namespace PackagePrint.ViewModel
{
	using System;
	using System.Linq;
	using System.ComponentModel;
	using System.Windows.Forms;
	using NORRAREL.Automation.Model.HttpModel;
	using System.Net.Http;
	using HttpTransport;
	using Global;
	using Newtonsoft.Json;
	using PackagePrint.View;
	using HttpTransport.DataService;
	using Unity;
	using MvvmExtension;
	public class PackageViewModel : BaseViewModel
	{
		#region 属性
		public int PageSum
		{
			get
			{
				return this.pageSum;
			}
			set
			{
				this.SetValue(ref this.pageSum, value);
			}
		}
		public int CurrentPage
		{
			get
			{
				return this.currentPage;
			}
			set
			{
				this.SetValue(ref this.currentPage, value);
			}
		}

		/// <summary>
		/// Filled by the Unity container when this view model is resolved through it, because of
		/// the Dependency attribute.
		/// </summary>
		[Dependency]
		public PackagePrintService Service
		{
			set
			{
				this.fk = value;
			}
			get
			{
				return this.fk;
			}
		}

		/// <summary>
		///卸车网点名称
		/// </summary>
		public string SearchUnpackOrgName
		{
			get
			{
				return this.searchUnpackOrgName;
			}
			set
			{
				this.SetValue(ref this.searchUnpackOrgName, value);
			}
		}

        /// <summary>
        ///包签类型
        /// </summary>
        public static string PackageType
        {
            // Static and backed by productType, not the public packageType field; GetPackageList
            // sends it as the request's productType.
            get
            {
                return productType;
            }
            set
            {
                productType = value;
            }
        }

        /// <summary>
        ///包签名称
        /// </summary>
        public string SearchPackageName
		{
			get
			{
				return this.searchPackageName;
			}
			set
			{
				this.SetValue(ref this.searchPackageName, value);
			}
		}
		/// <summary>
		/// 领取类型
		/// </summary>
		public string UnpackType
		{
			get
			{
				// Sent as the request's packageType. The setter is a plain assignment, so unlike
				// the search fields it raises no change notification.
				return this.unpackType;
			}
			set
			{
				this.unpackType = value;
			}
		}

		public static string OrgCode
		{
			// Static, so a value set once applies to every instance's query; it is sent as the
			// request's orgCode.
			get
			{
				return orgCode;
			}
			set
			{
				orgCode = value;
			}
		}
		/// <summary>
		/// 包签列表
		/// </summary>
        public BindingList<PackageModel> PackageModels
        {
            set
            {
                _packageModels = value;
            }
            get
            {
                return _packageModels;
            }
        }

        /// <summary>
        /// 已结的包签列表
        /// </summary>
        public BindingList<PrintResultModel> PrintResults
        {
            set
            {
                _printResults = value;
            }
            get
            {
                return _printResults;
            }
        }
		#endregion
		#region 字段

		private int pageSum = 1;
		private int currentPage = 1;
		private PackagePrintService fk;
		private string searchUnpackOrgName;
		private string searchPackageName;
		private string unpackType;
		private static string orgCode;
		public static string packageType = "";
		private static string productType;
		private BindingList<PackageModel> _packageModels = new BindingList<PackageModel>();
		private BindingList<PrintResultModel> _printResults = new BindingList<PrintResultModel>();
        public bool isFirst = true;   //是否第一个页面
		#endregion
		#region 方法
		/// <summary>
		/// The event is static, so every constructed instance adds its own handler, and one
		/// RefreshList raise reloads each of them.
		/// </summary>
		public PackageViewModel()
		{
			//接收补打印的消息
            PrintCommandView.RefreshList += LoadPackageList;
		}

        public void LoadPackageList()
        {
            GetPackageList();
        }

		/// <summary>
		/// 加载
		/// </summary>
		public void Load()
		{
			GetPackageList();
		}
		/// <summary>
		/// 查询
		/// </summary>
		public void SearchPackage()
		{
			GetPackageList();
		}

		/// <summary>
		/// 刷新
		/// </summary>
		public void RefreshPackageList()
		{
			GetPackageList();
		}

		private void GetPackageList()
		{
            // Keeps only selected rows across reloads. The i-- stops a row being skipped after
            // RemoveAt shifts the list; for example, with two unselected rows, A is removed at 0,
            // i becomes -1 and then 0 again, so B is also removed.
            for (int i = 0; i < PackageModels.Count; i++)
            {
                if (!PackageModels[i].IsSelected)
                {
                    PackageModels.RemoveAt(i);
                    i--;
                }
            }

			// Page and rows go out as empty strings, so PageSum and CurrentPage do not affect the
			// query.
			var request = new GetNewPrintListRequest
			{
				orgCode = OrgCode,
				pageOrgCode = this.SearchUnpackOrgName,
				packageName = this.SearchPackageName,
				packageType = this.UnpackType,
                productType = PackageType,
                page = "",
				rows = ""
			};

			var response = new HttpTransport.HttpFacade().GetNewPrintList(request);

			// Only respcode "000" counts as success. On any other code the failure is logged and
			// the list keeps only the selected rows.
			if (response.respcode != "000")
			{
				common.LogHelper.PrintWriteLog("包签查询成功调用接口失败,错误原因是：" + response.respMessage);
			}
			else
			{
				common.LogHelper.PrintWriteLog("包签查询成功调用接口");
				if(response.data != null)
				{
					// With no open form, nothing is added, although success was already logged.
					if (Application.OpenForms.Count > 0)
					{
						var frm = Application.OpenForms[0];
						foreach (var v in response.data)
						{
							// Invoke is synchronous, so each row is in the list before the next
							// check. This skips IDs already kept as selected and repeats within
							// the same response.
							if(!PackageModels.Any(x => x.ID == v.key))
							{
								// BindingList raises ListChanged to bound controls, so the add
								// runs on the form's UI thread; a form without a handle gets no
								// row.
								if (frm != null && frm.IsHandleCreated)
								{
									frm.Invoke(new Action(() =>
									{
                                        PackageModel listItem = new PackageModel
                                        {
                                            ID = v.key,
                                            Name = v.packageName,
                                            Type = v.packageType,
                                            UnpackOrgCode = v.unBagOrgCode,
                                            UnpackOrgName = v.unBagOrgName
                                        };
                                        PackageModels.Add(listItem);
									}));
								}
							}
						}
					}
				}else
				{
					common.LogHelper.PrintWriteLog("包签查询成功调用接口，但是返回数据为空");
				}
			}
		}

		public void PageChanged()
		{
		}
		#endregion

		/// <summary>
		/// One label row; change notification comes from BindingBase.SetValue.
		/// </summary>
		public class PackageModel : BindingBase
		{
			private string id;
			private string name;
			private string type;
			private string unpackOrgCode;
			private string unpackOrgName;
			private int prePrintTotal;
			private bool isSelected;

			public string ID
			{
				get
				{
					return this.id;
				}
				set
				{
					this.SetValue(ref this.id, value);
				}
			}

			public string Name
			{
				get
				{
					return this.name;
				}
				set
				{
					this.SetValue(ref this.name, value);
				}
			}

			public string Type
			{
				get
				{
					return this.type;
				}
				set
				{
					this.SetValue(ref this.type, value);
				}
			}

			/// <summary>
			/// Derived on each read: Type "HK" gives 航空, and any other value, including null, gives
			/// 汽运. It raises no notification when Type changes.
			/// </summary>
			public string TypeName
			{
				get
				{
					return "HK".Equals(this.type) ? "航空" : "汽运";
				}
			}

			public string UnpackOrgCode
			{
				get
				{
					return this.unpackOrgCode;
				}
				set
				{
					this.SetValue(ref this.unpackOrgCode, value);
				}
			}

			public string UnpackOrgName
			{
				get
				{
					return this.unpackOrgName;
				}
				set
				{
					this.SetValue(ref this.unpackOrgName, value);
				}
			}

			public int PrePrintTotal
			{
				get
				{
					return this.prePrintTotal;
				}
				set
				{
					this.SetValue(ref this.prePrintTotal, value);
				}
			}

			/// <summary>
			/// Decides whether the row survives the clearing step of the next GetPackageList.
			/// </summary>
			public bool IsSelected
			{
				get
				{
					return this.isSelected;
				}
				set
				{
					this.SetValue(ref this.isSelected, value);
				}
			}
		}

		/// <summary>
		/// A label row extended with a printed count.
		/// </summary>
		public class PrintResultModel : PackageViewModel.PackageModel
		{
			private int printedCount;

			public int PrintedCount
			{
				get
				{
					return this.printedCount;
				}
				set
				{
					this.SetValue(ref this.printedCount, value);
				}
			}
		}
	}
}
