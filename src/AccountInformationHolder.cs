using System;

/// <summary>
/// The id of the signed-in account (Guid.Empty while nobody is signed in).
/// </summary>
public class AccountInformationHolder : zfMonoBehaviourSingleton<AccountInformationHolder>
{
    public Guid Id { get; set; }
}
