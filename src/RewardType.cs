/// <summary>
/// The currency a reward is paid in: Gold or Dia.
/// </summary>
public enum RewardType
{
    Gold,
    Dia,
}
