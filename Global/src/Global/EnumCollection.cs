namespace Global
{
    public static class EnumCollection
    {
        /// <summary>
        /// Device types of GlobalConfig.CurrentDeviceType: the lattice machines are the types 6 and 8 that
        /// Permission checks against the lattice scheme's opt flag.
        /// </summary>
        public enum NORRARELDeviceType
        {
            FingerLatticeMachine = 6,
            FingerOneReplaceThreeLatticeMachine = 8
        }
    }
}
