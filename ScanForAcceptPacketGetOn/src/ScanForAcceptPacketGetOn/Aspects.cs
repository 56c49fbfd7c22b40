using System;

namespace ScanForAcceptPacketGetOn
{
    // 揽发合一的方法标记（只作标记）
    [AttributeUsage(AttributeTargets.Method)]
    public class Aspect1Attribute : Attribute
    {
    }

    /// <summary>
    /// Like Aspect1, this is a marker with no members and may be put on methods only.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class Aspect2Attribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class Aspect3Attribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class Aspect5Attribute : Attribute
    {
    }
}
