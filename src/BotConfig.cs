/// <summary>
/// Behaviour of one bot difficulty level: waiting times, the chance of each shot quality, the shot
/// error and power ranges, and the background speed range.
/// </summary>
public class BotConfig
{
    public float WaitTimeMin;
    public float WaitTimeMax;
    public float EasyShotChance;
    public float NormalShotChance;
    public float HardShotChance;
    public float ShotErrorMin;
    public float ShotErrorMax;
    public float ShotPowerMinEasy;
    public float ShotPowerMaxEasy;
    public float ShotPowerMinNormal;
    public float ShotPowerMaxNormal;
    public float ShotPowerMinHard;
    public float ShotPowerMaxHard;
    public float BackGroundSpeedMin;
    public float BackGroundSpeedMax;
}
