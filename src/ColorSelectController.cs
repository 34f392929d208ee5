/*
 * Manages a row of colour buttons for one player part. It shows the selection, marks the equipped
 * colour and prices the change button. Each button's GameObject name must be its colour index,
 * because that name is parsed with int.Parse to get the index passed to the callbacks.
 * InitializeColor stores the cost, part type and callbacks, and it must run before any selection.
 * OnSelectedConfirm sends the current choice to the apply callback.
 */
using UnityEngine;

public class ColorSelectController : MonoBehaviour
{
    public GameObject changeButton;
    public GameObject[] colorButtons;

    PlayerPartsType partsType;
    GameObject selectedButton;
    int changeCost;
    bool isUseCoin;

    System.Action<int> _onSelectedColorFunc;
    System.Action<int, PlayerPartsType> _onApplyColorFunc;

    public void InitializeColor( int changeCost, bool isUseCoin, PlayerPartsType partsType, uint[] colors, int skinColorIndex, System.Action<int> onSelectedColorFunc, System.Action<int, PlayerPartsType> onApplyColorFunc )
    {
        this.changeCost	= changeCost;
        this.isUseCoin	= isUseCoin;
        this.partsType = partsType;
        this._onSelectedColorFunc = onSelectedColorFunc;
        this._onApplyColorFunc = onApplyColorFunc;

        for( int i=0; i<colorButtons.Length; ++i )
        {
            // colors is read by button index, so it needs at least as many entries as
            // colorButtons.
            colorButtons[i].transform.Find( "Background" ).GetComponent<UISprite>().color = NGUIMath.HexToColor( colors[i] );
            colorButtons[i].transform.Find( "Selected" ).gameObject.SetActive( false );

            // The initial selection goes through OnSelectedColor, so the selection callback and
            // the change button are set up exactly as they are for a user tap.
            if( skinColorIndex == i )
            {
                OnSelectedColor( colorButtons[i] );
            }
        }
    }

    /// <summary>
    /// Replays the current selection to refresh the callback and button state. It needs a button to
    /// have been selected already.
    /// </summary>
    public void Reset()
    {
        OnSelectedColor(selectedButton);
    }

    public void OnSelectedColor( GameObject selectedButton )
    {
        int selectedColorIndex = int.Parse( selectedButton.name );

        if( null != this.selectedButton )
        {
            this.selectedButton.transform.Find( "Selected" ).gameObject.SetActive( false );
        }

        this.selectedButton = selectedButton;
        selectedButton.transform.Find( "Selected" ).gameObject.SetActive( true );

        this._onSelectedColorFunc.Invoke( selectedColorIndex );

        changeButton.transform.Find( "CountLabel" ).gameObject.GetComponent<UILabel>().text	= changeCost.ToString( "#,##0" );
        changeButton.transform.Find( "CountLabel/Dia" ).gameObject.SetActive( !isUseCoin );
        changeButton.transform.Find( "CountLabel/Coin" ).gameObject.SetActive( isUseCoin );

        // The change button is clickable only when the chosen colour differs from the equipped
        // one. Its background switches to the first colour when the choice equals the equipped
        // colour and to the second otherwise.
        changeButton.GetComponent<UIButton>().enabled = ( Common.mainUserInfo.GetEquipPartsIndex( this.partsType ) != selectedColorIndex );
        changeButton.transform.Find( "BG" ).GetComponent<UISprite>().color = ( Common.mainUserInfo.GetEquipPartsIndex( this.partsType ) == selectedColorIndex ) ? NGUIMath.HexToColor(0x494949ff) : NGUIMath.HexToColor(0x00a0ffff);

        // 장착된거 표시
        for( int i=0; i<colorButtons.Length; ++i )
        {
            colorButtons[i].transform.Find( "Equiped" ).gameObject.SetActive( false );
        }

        // The equipped index is used directly as a position in colorButtons, so it must be within
        // range.
        colorButtons[Common.mainUserInfo.GetEquipPartsIndex( this.partsType )].transform.Find( "Equiped" ).gameObject.SetActive( true );
    }

    public void OnSelectedConfirm()
    {
        // Confirming only reports the chosen index and part type. Spending the shown cost is left
        // to the callback.
        this._onApplyColorFunc.Invoke( int.Parse( selectedButton.name ), this.partsType );
    }
}
