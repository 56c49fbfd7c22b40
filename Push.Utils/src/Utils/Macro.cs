/*
 * Runs a macro string through four passes in a fixed order: system values, Foreach blocks, If
 * blocks, then field values. The four entry points differ only in the formatter handed to the
 * system and field passes; the block passes take no formatter.
 */
namespace Push.Utils
{
    public static class Macro
    {
        public static string Interpret(string source, MacroData data)
        {
            MacroFmtText formatter = new MacroFmtText();
            // string.Format turns a null source into an empty string before any pass reads its
            // Length.
            source = string.Format("{0}", source);

            source = new SystemMacro(source, data, formatter).Interpret();
            // Foreach must run before the field pass so that the row-numbered tags it writes are
            // resolved per row. If runs before the field pass so that only the kept branch's
            // fields are looked up.
            source = new ForeachMacro(source, data).Interpret();
            source = new IfMacro(source, data).Interpret();
            source = new FieldMacro(source, data, formatter).Interpret();

            return source;
        }
        public static string InterpretToSql(string source, MacroData data)
        {
            MacroFmtSql formatter = new MacroFmtSql();
            source = string.Format("{0}", source);

            source = new SystemMacro(source, data, formatter).Interpret();
            source = new ForeachMacro(source, data).Interpret();
            source = new IfMacro(source, data).Interpret();
            source = new FieldMacro(source, data, formatter).Interpret();

            return source;
        }
        public static string InterpretToExpr(string source, MacroData data)
        {
            MacroFmtExpr formatter = new MacroFmtExpr();
            source = string.Format("{0}", source);

            source = new SystemMacro(source, data, formatter).Interpret();
            source = new ForeachMacro(source, data).Interpret();
            source = new IfMacro(source, data).Interpret();
            source = new FieldMacro(source, data, formatter).Interpret();

            return source;
        }
        public static string InterpretToCust(string source, MacroData data, IMacroFormatter formatter)
        {
            source = string.Format("{0}", source);

            source = new SystemMacro(source, data, formatter).Interpret();
            source = new ForeachMacro(source, data).Interpret();
            source = new IfMacro(source, data).Interpret();
            source = new FieldMacro(source, data, formatter).Interpret();

            return source;
        }

    }
}
