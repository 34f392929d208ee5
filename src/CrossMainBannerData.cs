/*
 * Plain data holder for an icon name, two title strings and two market URLs.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class CrossMainBannerData
{
	public ObscuredString iconName;
	public ObscuredString titleName_1;
	public ObscuredString titleName_2;
	public ObscuredString market_google_url;
	public ObscuredString market_apple_url;
}
