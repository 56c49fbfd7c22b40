/*
 * Defines the fixed catalogue of feature projects. It holds the string ID constants and the shared
 * function descriptors View, Edit, Delete, Interact and Export. It also builds the project list
 * that pairs each ID with a display name, its allowed functions and whether it is split into
 * permission groups. Both list properties build new collections on each read, so a caller changing
 * one does not affect later reads. The function descriptors inside them are the same static
 * instances every time.
 */
using System.Collections.Generic;

namespace Push.BRAVEREN.Common
{
    /// <summary>
    /// 功能型项目ID
    /// </summary>
    public static class LimitProject
    {
        /// <summary>
        /// The IDs are four-digit strings with gaps: 0004 and 0007 have no constant here.
        /// </summary>
        public const string KM = "0001";
        public const string Email = "0002";
        public const string Album = "0003";
        public const string Notice = "0005";
        public const string Diary = "0006";
        public const string Survey = "0008";
        public const string AlertCenter = "0009";
        public const string NotePad = "0010";
        public const string Tag = "0011";
        public const string Task = "0012";
        public const string Care = "0013";
        public const string Comment = "0014";
        /// <summary>
        /// This is not a project ID but a function name, equal to the FunctionID of the Interact
        /// descriptor.
        /// </summary>
        public const string InteractFn = "Interact";

        /// <summary>
        /// 所有项目
        /// </summary>
        public static List<LmtPrj> AllLmtPrjs
        {
            get
            {
                // View, Edit and the other descriptors are static fields declared below; they are
                // initialized before this getter can run, so the lists never hold nulls. Twelve
                // projects are listed, and InteractFn is not one of them. Only Album and Survey
                // have IsGroup false, so per its comment they fall under their own node.
                return new List<LmtPrj>()
                {
                    new LmtPrj(KM, "KM", new List<LmtPrjFunction>() { View, Edit, Interact }, true),
                    new LmtPrj(Email, "邮件", new List<LmtPrjFunction>() { View, Edit, Delete }, true),
                    new LmtPrj(Album, "相册", new List<LmtPrjFunction>() { View }, false),
                    new LmtPrj(Notice, "公告", new List<LmtPrjFunction>() { View, Export }, true),
                    new LmtPrj(Diary, "日程", new List<LmtPrjFunction>() { View, Edit, Delete }, true),
                    new LmtPrj(Survey, "调查", new List<LmtPrjFunction>() { View }, false),
                    new LmtPrj(AlertCenter, "提醒中心", new List<LmtPrjFunction>() { Edit }, true),
                    new LmtPrj(NotePad, "记事本", new List<LmtPrjFunction>() { View ,Edit}, true),
                    new LmtPrj(Tag, "便签", new List<LmtPrjFunction>() { Edit }, true),
                    new LmtPrj(Task, "任务", new List<LmtPrjFunction>() { View ,Edit}, true),
                    new LmtPrj(Care, "关注", new List<LmtPrjFunction>() { Edit }, true),
                    new LmtPrj(Comment, "评论", new List<LmtPrjFunction>() { View ,Edit}, true),
                };
            }
        }

        /// <summary>
        /// 归公共的项目
        /// </summary>
        public static string[] PublicProject
        {
            get
            {
                // Returns a new two-element array of Notice and Diary on each read.
                return new string[]{ Notice,Diary};
            }
        }

        #region 方法

        /// <summary>
        /// 浏览
        /// </summary>
        public static LmtPrjFunction View = new LmtPrjFunction("View", "浏览");
        /// <summary>
        /// 编辑
        /// </summary>
        public static LmtPrjFunction Edit = new LmtPrjFunction("Edit", "编辑");
        /// <summary>
        /// 删除
        /// </summary>
        public static LmtPrjFunction Delete = new LmtPrjFunction("Delete", "删除");
        /// <summary>
        /// 互动
        /// </summary>
        public static LmtPrjFunction Interact = new LmtPrjFunction("Interact", "互动");
        /// <summary>
        /// 导出
        /// </summary>
        public static LmtPrjFunction Export = new LmtPrjFunction("Export", "导出");
        #endregion

        #region 类
        /// <summary>
        /// One catalogue entry. Functions references the shared descriptor instances, so two
        /// projects that list View hold the same object.
        /// </summary>
        public class LmtPrj
        {
            /// <summary>
            /// 项目ID
            /// </summary>
            public string LmtPrjID { set; get; }

            /// <summary>
            /// 项目名称
            /// </summary>
            public string LmtPrjName { set; get; }

            /// <summary>
            /// 方法
            /// </summary>
            public List<LmtPrjFunction> Functions { get; set; }

            /// <summary>
            /// 是否划分权限分组，如果不划分权限分组，则归本节点
            /// </summary>
            public bool IsGroup { set; get; }

            public LmtPrj(string lmtPrjId, string lmtPrjName, List<LmtPrjFunction> functions, bool isGroup)
            {
                LmtPrjID = lmtPrjId;
                LmtPrjName = lmtPrjName;
                Functions = functions;
                IsGroup = isGroup;
            }
        }

        /// <summary>
        /// Pairs a function's stable ID with its display name; the five shared instances live in
        /// the fields above.
        /// </summary>
        public class LmtPrjFunction
        {
            public string FunctionID { get; set; }
            public string FunctionName { get; set; }

            public LmtPrjFunction(string functionID, string functionName)
            {
                FunctionID = functionID;
                FunctionName = functionName;
            }
        }
        #endregion

    }
}
