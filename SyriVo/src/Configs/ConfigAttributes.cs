using System;

namespace SyriVo.Configs
{
    /// <summary>
    /// 配置类或属性在XML中的节点名
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    class ConfigNodeNameAttribute : Attribute
    {
        /// <summary>
        /// On a class it names the root node, as with Config on AlgorithmConfig and FtpConfig. On a
        /// property it names that property's node.
        /// </summary>
        public ConfigNodeNameAttribute(string nodeName)
        {
            NodeName = nodeName;
        }

        public string NodeName { get; }
    }

    /// <summary>
    /// 配置属性在XML中的注释
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    class ConfigCommitAttribute : Attribute
    {
        public ConfigCommitAttribute(string commit)
        {
            Commit = commit;
        }

        public string Commit { get; }
    }
}
