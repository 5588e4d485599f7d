/// <summary>
/// Two bank content choices: structure only (0) or everything (1).
/// </summary>
public enum AkBankContent
{
    AkBankContent_StructureOnly = 0,
    AkBankContent_All = 1
}
