/*
 * Drives the top information bar of a play screen: it shows the group that matches
 * Common.gamePlayMode (single stage, minigame or multiplayer) and fills it with stage, score,
 * star, reward and player data. Initialize must run before SetScore, because SetScore reads the
 * cached stageData thresholds. SetScore only sets a target width for the score gage. Update then
 * eases the visible gage toward that target every frame. Other gameplay code pushes its changes
 * through SetScore, SetScoreMulti, SetRemainBallCount and ShowBallSpeed.
 */
using UnityEngine;

public class CareerTopInfoController : MonoBehaviour
{
    StageData stageData;

    // 상단 정보 오브젝트들
    public GameObject singleStageInfoGroup;
    public GameObject minigameInfoGroup;
    public GameObject multiGameInfoGroup;
    public GameObject ballSpeedInfoGroup;

    /// Stage Info
    public UILabel stageLabel;
    public UILabel remainBallLabel;
    /// Minigame Info
    public UILabel miniScoreLabel;
    /// 스코어 표시 UI
    public GameObject[] scoreGageObjs;
    public UISprite scoreGage;
    public GameObject rewardIcon;

    /// Multi Game Player 정보
    public UITexture[] playerIcons;
    public UITexture[] playerFlagIcons;
    public UILabel[] playerNameLabels;
    public UILabel[] playerScoreLabels;

    /// <summary>
    /// Target width of scoreGage in the same units as the gage markers (0 to 2050). Update eases
    /// toward this value, so the bar animates instead of jumping.
    /// </summary>
    int			currentGageWidth	= 0;

    void OnEnable()
    {
        // The two multiplayer checks are range tests on the enum's numeric order, so every mode
        // declared from MultiTeam through MultiVsRival counts as multiplayer.
        singleStageInfoGroup.SetActive( Common.gamePlayMode == GamePlayMode.Single_Stage );
        minigameInfoGroup.SetActive( Common.gamePlayMode == GamePlayMode.Single_Mini );
        multiGameInfoGroup.SetActive( Common.gamePlayMode >= GamePlayMode.MultiTeam && Common.gamePlayMode <= GamePlayMode.MultiVsRival );

        // The ball speed panel starts hidden and appears only after ShowBallSpeed is called.
        ballSpeedInfoGroup.SetActive( false );
    }

    void OnDisable()
    {
        singleStageInfoGroup.SetActive( false );
        minigameInfoGroup.SetActive( false );
        multiGameInfoGroup.SetActive( false );

        ballSpeedInfoGroup.SetActive( false );
    }

    public void Initialize( StageData stageData )
    {
        this.stageData = stageData;

        // The last stage of each group is labelled "FINAL" instead of a number. For example, with
        // maxStageCountPerGroup 10, index 19 gives 19 % 10 + 1 = 10 and shows "FINAL", while index
        // 4 shows "5".
        if( (stageData.index % Common.maxStageCountPerGroup) + 1 == Common.maxStageCountPerGroup )
            stageLabel.text = "FINAL";
        else
            stageLabel.text = ( stageData.index + 1 ).ToString();

        remainBallLabel.text = stageData.limitBall.ToString();
        
        // Each of the three gage markers has a "Score" child label showing its threshold with
        // thousands separators, so 12500 is shown as "12,500".
        scoreGageObjs[0].transform.Find( "Score" ).GetComponent<UILabel>().text	= stageData.score0.ToString( "#,##0" );
        scoreGageObjs[1].transform.Find( "Score" ).GetComponent<UILabel>().text	= stageData.score1.ToString( "#,##0" );
        scoreGageObjs[2].transform.Find( "Score" ).GetComponent<UILabel>().text	= stageData.score2.ToString( "#,##0" );

        {
            // Markers sit at their threshold's share of score2 along a 2050-wide gage. For
            // example, score0 1000 with score2 4000 puts marker 0 at x = 512.5, and the last
            // marker always sits at the full 2050.
            float xPos = ((float)stageData.score0 / stageData.score2) * 2050.0f;
            scoreGageObjs[0].transform.localPosition = new Vector3( xPos, 0, 0 );

            xPos = ((float)stageData.score1 / stageData.score2) * 2050.0f;
            scoreGageObjs[1].transform.localPosition = new Vector3( xPos, 0, 0 );
            scoreGageObjs[2].transform.localPosition = new Vector3( 2050.0f, 0, 0 );

            // SetScore(0) resets the gage target to zero. It runs before the stars are greyed, so
            // any star it lights for a zero threshold is turned grey again by the loop below.
            SetScore( 0 );

            for( int i=0; i<scoreGageObjs.Length; ++i )
            {
                foreach( UISprite sprite in scoreGageObjs[i].transform.Find( "Stars" ).GetComponentsInChildren<UISprite>() )
                {
                    sprite.spriteName = "star_gray";
                }
            }

            miniScoreLabel.text = "0";
            /// 초기화
            singleStageInfoGroup.SetActive( Common.gamePlayMode == GamePlayMode.Single_Stage );
            minigameInfoGroup.SetActive( Common.gamePlayMode == GamePlayMode.Single_Mini );
            multiGameInfoGroup.SetActive( Common.gamePlayMode >= GamePlayMode.MultiTeam && Common.gamePlayMode <= GamePlayMode.MultiVsRival );

            // Multi Game, Online Mode Enable
            if( Common.gamePlayMode >= GamePlayMode.MultiTeam && Common.gamePlayMode <= GamePlayMode.MultiVsRival )
            {
                playerIcons[(int)PlayerDef.Main].mainTexture = NetworkManager.Instance.mainUserIcon;
                playerIcons[(int)PlayerDef.Rival].mainTexture = NetworkManager.Instance.rivalUserIcon;

                playerNameLabels[(int)PlayerDef.Main].text = Common.mainUserInfo.userUUID;
                playerFlagIcons[(int)PlayerDef.Main].mainTexture = Common.ResourceLoad( "Graphics/Texture/WorldFlags/" + CountryCodeDatabase.GetNationalFlagName( Common.mainUserInfo.countryCode ) , FileType.prefab ) as Texture;
                playerScoreLabels[(int)PlayerDef.Main].text = "0";

                playerNameLabels[(int)PlayerDef.Rival].text = Common.rivalUserInfo.userUUID;
                playerFlagIcons[(int)PlayerDef.Rival].mainTexture = Common.ResourceLoad( "Graphics/Texture/WorldFlags/" + CountryCodeDatabase.GetNationalFlagName( Common.rivalUserInfo.countryCode ) , FileType.prefab ) as Texture;
                playerScoreLabels[(int)PlayerDef.Rival].text = "0";
            }

            // The reward icon appears only while the main user has not yet passed this stage
            // (currentStageIndex ≤ stage index) and the reward type is not Size, which the code
            // treats as "no reward".
            if( Common.mainUserInfo.currentStageIndex <= stageData.index && stageData.rewardType != PlayerPartsType.Size )
            {
                rewardIcon.SetActive( true );
                // The value text is cleared first, so the default case (which sets no value)
                // doesn't keep a number from an earlier stage.
                rewardIcon.transform.Find( "ItemIcon/Value" ).GetComponent<UILabel>().text = string.Empty;
                switch( stageData.rewardType )
                {
                case PlayerPartsType.Dia:
                    rewardIcon.transform.Find( "ItemIcon" ).GetComponent<UISprite>().spriteName = "cash";
                    rewardIcon.transform.Find( "ItemIcon/Value" ).GetComponent<UILabel>().text = stageData.rewardValue.ToString( "#,##0" );
                    break;
                case PlayerPartsType.Gold:
                    rewardIcon.transform.Find( "ItemIcon" ).GetComponent<UISprite>().spriteName = "coin";
                    rewardIcon.transform.Find( "ItemIcon/Value" ).GetComponent<UILabel>().text = stageData.rewardValue.ToString( "#,##0" );
                    break;
                default:
                    // Any other reward type uses a sprite named after the type and value; for
                    // example, a rewardValue of 3 gives "<type>_3".
                    rewardIcon.transform.Find( "ItemIcon" ).GetComponent<UISprite>().spriteName = stageData.rewardType.ToString() + "_" + stageData.rewardValue;
                    break;
                }
            }
            else
            {
                rewardIcon.SetActive( false );
            }
        }
    }

    /// <summary>
    /// Lights every star under the marker's "Stars" child. Stars that are already lit are skipped,
    /// so their tween restarts only the first time they light up, even though SetScore calls this
    /// on every update once a threshold is passed.
    /// </summary>
    void OnStars( GameObject starGageObj )
    {
        UISprite[] stars = starGageObj.transform.Find("Stars").GetComponentsInChildren<UISprite>();

        for( int i=0; i<stars.Length; ++i )
        {
            if( stars[i].spriteName == "star" )
                continue;

            stars[i].spriteName = "star";
            Assets.Scripts.Util.FMUtil.ResetTweener( stars[i].gameObject, 0.0f );
        }
    }

    public void SetScore( int score )
    {
        if( Common.gamePlayMode == GamePlayMode.Single_Stage )
        {
			// The gage fills in proportion to score2 and is capped at 2050. For example, a score
			// of 2000 against score2 4000 gives a width of 1025.
			currentGageWidth = (int)( ( (float)score / stageData.score2 ) * 2050.0f );

            if( currentGageWidth > 2050 )
            {
                currentGageWidth = 2050;
            }

            if( score >= stageData.score0 )
            {
                OnStars( scoreGageObjs[0] );
            }

            if( score >= stageData.score1 )
            {
                OnStars( scoreGageObjs[1] );
            }

            if( score >= stageData.score2 )
            {
                OnStars( scoreGageObjs[2] );
            }

            // The FirstScore achievement is reported once. The flag is set before the report, so
            // later scores skip this block.
            if( Common.mainUserInfo.achievementFirstScore == false && score > 0 )
            {
                Common.mainUserInfo.achievementFirstScore = true;
                SocialManager.Instance.UpdateAchievementDatas( SocialAchievementType.FirstScore );
            }
        }
        else if( Common.gamePlayMode == GamePlayMode.Single_Mini )
        {
            miniScoreLabel.text = score.ToString( "#,##0" );
        }
    }

    public void ShowBallSpeed( int ballSpeed )
    {
        // The background colour blends between two colours as the speed goes from 50 to 120.
        // Color.Lerp clamps t, so speeds of 50 or less give the first colour and speeds of 120 or
        // more give the second; 85 gives the midpoint.
        ballSpeedInfoGroup.transform.Find( "BG" ).GetComponent<UISprite>().color = Color.Lerp( NGUIMath.HexToColor( 0x00c0ffb4 ), NGUIMath.HexToColor( 0xff005ab4 ), ( ballSpeed - 50.0f ) / 70.0f );
        ballSpeedInfoGroup.transform.Find( "BallSpeedLabel" ).GetComponent<UILabel>().text = ballSpeed.ToString();
        ballSpeedInfoGroup.SetActive( true );
    }

    public void SetScoreMulti( int score, bool isMainPlayer = true )
    {
        // The flag chooses which player's label to update: the main player by default, the rival
        // otherwise. The label's tween is then replayed to highlight the change.
        playerScoreLabels[(isMainPlayer)?((int)PlayerDef.Main):((int)PlayerDef.Rival)].text = score.ToString( "#,##0" );

        UIHelper.ResetForwardTweener( playerScoreLabels[(isMainPlayer)?((int)PlayerDef.Main):((int)PlayerDef.Rival)].gameObject );
    }

    public void SetRemainBallCount( int remainBallCount )
    {
        remainBallLabel.text = remainBallCount.ToString();
    }

    void Update()
    {
        // Each frame the width moves a fraction (20 × deltaTime) of the remaining distance toward
        // the target. At 60 fps that is about a third of the gap per frame.
        scoreGage.width = (int)Mathf.Lerp( scoreGage.width, currentGageWidth, Time.deltaTime * 20.0f );
    }

    /// <summary>
    /// Running total used only by OnDebug. Each call adds 5 and pushes the result through SetScore.
    /// </summary>
    int score = 0;
    public void OnDebug()
    {
        score += 5;
        SetScore( score );
    }
}
