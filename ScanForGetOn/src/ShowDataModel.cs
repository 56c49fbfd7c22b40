/*
 * Carries data for display: a form type, a window name and a list of OrgModel entries, which
 * starts empty.
 */
using System.Collections.Generic;

namespace ScanForGetOn
{
    /// <summary>
    /// 显示数据用Model
    /// </summary>
    public class ShowDataModel
    {
        private List<OrgModel> orgmodels;

        /// <summary>
        /// 表单类型
        /// </summary>
        public string contentType { get; set; }
        /// <summary>
        /// 窗口名称
        /// </summary>
        public string FormName { get; set; }
        /// <summary>
        /// 站点信息
        /// </summary>
        public List<OrgModel> orgModels
        {
            get { return orgmodels; }
            // Stores the given list reference directly, so a null assigned here is what later
            // reads return.
            set { orgmodels = value; }
        }

        public ShowDataModel() 
        {
            orgmodels = new List<OrgModel>();
        }

    }
}
