namespace common
{
    public static class MyDebug
    {
        public static void WriteLine(string message)
        {
            // Debug.WriteLine is compiled out unless this assembly is built with DEBUG.
            System.Diagnostics.Debug.WriteLine(message);
        }
    }
}
