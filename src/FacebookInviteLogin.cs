using UnityEngine;

/// <summary>
/// Shows a one-time login prompt when an anonymous player with no saved Facebook token wins one of
/// the configured levels.
/// </summary>
public class FacebookInviteLogin : Manager<FacebookInviteLogin>
{
  public static FacebookInviteLogin Instance
  {
    get { return Get(); }
  }

  private int[] facebookInviteLoginLevelsConfig = new int[ 0 ];

  private void Start()
  {
    ConfigurationManager.Instance.ConfigurationFileProcessed += OnConfigDataParsed;
    // A configuration parsed before this component started is read now.
    if( ConfigurationManager.Instance.DataReady )
    {
      OnConfigDataParsed();
    }
  }

  /// <summary>
  /// The empty array set first keeps OnMatchWon from failing after a parse of "none" or an empty
  /// value; until config arrives the field is that empty array too.
  /// </summary>
  private void OnConfigDataParsed()
  {
    facebookInviteLoginLevelsConfig = new int[ 0 ];
    string facebookInviteLevelsString = ConfigurationManager.Instance.GeneralConfigs.GetStringValue( "facebookInviteLoginLevels", string.Empty );
    if( string.IsNullOrEmpty( facebookInviteLevelsString ) || facebookInviteLevelsString.Equals( "none" ) )
    {
      return;
    }

    // Expects a comma-separated integer list such as "3,7,12"; empty entries are skipped. int.Parse
    // throws on a non-numeric entry, leaving a partially filled array.
    string[] inviteLoginLevels = facebookInviteLevelsString.Split( new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries );
    int length = inviteLoginLevels.Length;
    facebookInviteLoginLevelsConfig = new int[ inviteLoginLevels.Length ];
    for( int i = 0; i < length; i++ )
    {
      facebookInviteLoginLevelsConfig[ i ] = int.Parse( inviteLoginLevels[ i ] );
    }
  }

  private bool FacebookInviteLoginAlreadyShown( int level )
  {
    string playerId = PlayerData.Instance.Id;
    // The flag is stored per player id and per level, so another account on the same device sees
    // the prompt again.
    int alreadyShown = PlayerPrefs.GetInt( playerId + "_fb_InviteLogin_" + level, 0 );

    return alreadyShown == 1;
  }

  public void OnMatchWon( int level )
  {
    bool isAnonymous = LoginManager.Instance.PlayerLoginData.realm == golf.create_session.realm_enum.cc_anonymous;
    bool isFbTokenblank = LoginDataPersistence.GetSavedToken( golf.create_session.realm_enum.FACEBOOK ) == string.Empty;

    if( isAnonymous && isFbTokenblank )
    {
      for( int i = 0, length = facebookInviteLoginLevelsConfig.Length; i < length; i++ )
      {
        if( level == facebookInviteLoginLevelsConfig[ i ] )
        {
          if( !FacebookInviteLoginAlreadyShown( level ) )
          {
            UIManager.Instance.UIPopupPriorityManager.ShowFacebookInviteLogin();
          }

          // Only the first matching config entry is checked. The shown flag is not set here; the
          // popup flow must call SetFacebookInviteLoginAlreadyShown, or the prompt reappears.
          break;
        }
      }
    }
  }

  public void SetFacebookInviteLoginAlreadyShown( int level )
  {
    string playerId = PlayerData.Instance.Id;
    string key = playerId + "_fb_InviteLogin_" + level;
    PlayerPrefs.SetInt( key, value: 1 );
    PlayerPrefs.Save();
  }
}
