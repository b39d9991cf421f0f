/*
 * Names text block variants as enum members. Their values are implicit, starting at zero and
 * rising by one in declaration order. Inserting or reordering members changes the underlying
 * number of every member after that point, so any stored or compared numeric value would then
 * refer to a different member.
 */
namespace VisualApplicationFramework
{
    public enum TextBlockDictionary
    {
        TextBlockPopUp,
        TextBlockButtonHomePanel,
        TextBlockTileText,
        TextBlockTileTicker,
        TextBlockBase,
        TextBlockCentralCard,
        TextBlockRightCard,
        TextBlockLeftCard,
        TextBlockAddInfo,
        TextBlockWelcome1,
        TextBlockWelcome2,
        TextBlockWelcome3,
        TextBlockWelcome4,
        TextBlockToggleButton,
        TextBlockTitlePopUp,
        TextBlockDataGridColumn,
        TextBlockCompactBold,
        TextBlockCompactMuted,
        TextBlockCompactCenter,
        TextBlockOrderLineTitle,
        TextBlockOrderLineValue,
        TextBlockFieldCaption,
        TextBlockTotemTitle,
        TextBlockTotemBody,
        TextBlockTotemTotal,
        TextBlockIstruzioni,
        TextBlockLivelloIa,
        TextBlockMessaggioMeta,
        TextBlockMessaggioPiede,
        TextBlockTitoloGrafico,
        TextBlockLegenda,
        TextBlockAvvisoLivelloCritico,
        TextBlockAvvisoLivelloImportante,
        TextBlockAvvisoLivelloInformativo,
        TextBlockAvvisoTitolo,
        TextBlockRiquadroAvvisiTitolo,
        TextBlockRiquadroAvvisiRiga,
        /// <summary>
        /// The last member has value 37; members appended after it leave all existing values
        /// unchanged.
        /// </summary>
        TextBlockBadgeAvvisi,
    }
}
