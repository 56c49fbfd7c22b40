/*
 * Display model for one comment line. It holds the author, text and HTML, date and line number,
 * the line and user it refers to, like and favourite counts with flags, deletion state, images and
 * a storage ID. Likers and Favoriters start as empty lists, so a new instance can be added to
 * without a null check.
 */
using System;
using System.Collections.Generic;

namespace Push.BRAVEREN.Common
{
    [Serializable]
    public class CmtShow
    {
        public string UserSign { get; set; }

        public string UserName { get; set; }

        public string ConText { get; set; }

        public string ConHtml { get; set; }

        public DateTime? CmtDate { get; set; }

        public Int32? LineNum { get; set; }

        public Int32? RefLineNum { get; set; }

        public string RefUserSign { get; set; }

        public string RefUserName { get; set; }

        public Int32 LikeCount { get; set; }

        public string IsLike { get; set; }

        public Int32 FavCount { get; set; }

        public string IsFav { get; set; }

        public string IsDelete { get; set; }

        public DateTime? DeleteDate { get; set; }

        public string Images { get; set; }

        public Int32 StgID { get; set; }

        public List<CmtPersonInfo> Likers { get; set; } = new List<CmtPersonInfo>();

        public List<CmtPersonInfo> Favoriters { get; set; } = new List<CmtPersonInfo>();
    }
}
