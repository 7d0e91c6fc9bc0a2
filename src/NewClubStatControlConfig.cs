using System;

/// <summary>
/// The newer control settings; same values as ClubStatControlConfig, kept in their own list asset.
/// </summary>
[Serializable]
public class NewClubStatControlConfig : ClubStatControlConfig
{
}
