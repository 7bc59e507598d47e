/// <summary>
/// Holds the module name constant as the string RCMMI.
/// </summary>
internal struct Defines {
    public const string ModuleName = "RCMMI";
}
