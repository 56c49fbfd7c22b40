using System;

namespace Push.Data.Server
{
    /// <summary>
    /// 配置项的显示名称
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Class)]
    public class NameAttribute : Attribute
    {
        /// <summary>
        /// Per AttributeUsage, this applies to properties, fields and classes, at most once each
        /// because AllowMultiple is not set.
        /// </summary>
        public NameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>
    /// 配置项的说明
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Class)]
    public class DescAttribute : Attribute
    {
        public DescAttribute(string desc)
        {
            Desc = desc;
        }

        public string Desc { get; }
    }

    /// <summary>
    /// 配置项使用的编辑器
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class EditorAttribute : Attribute
    {
        /// <summary>
        /// Unlike Name and Desc, this cannot be placed on a class.
        /// </summary>
        public EditorAttribute(string editor)
        {
            Editor = editor;
        }

        public string Editor { get; }
    }

    /// <summary>
    /// 对话框编辑器
    /// </summary>
    public static class DialogEditor
    {
        /// <summary>
        /// Value to pass to EditorAttribute to select the dialog editor.
        /// </summary>
        public const string Name = "Dialog";
    }
}
