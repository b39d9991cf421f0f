/*
 * Names thirteen text box variants, valued zero to twelve in declaration order, so inserting a
 * member shifts every later value.
 */
namespace VisualApplicationFramework
{
    public enum TextBoxDictionary
    {
        TextBoxBase,
        TextBoxBaseWithBtn,
        TextBoxDataGridColumn,
        TextBoxMultiLine,
        TextBoxMultiLineBig,
        TextBoxIngredients,
        TextBoxScriptOutput,
        TextBoxChiaveVpn,
        TextBoxAvvisiEsito,
        TextBoxConversazione,
        TextBoxDomanda,
        TextBoxMessaggio,
        TextBoxDettaglioStorico,
    }
}
