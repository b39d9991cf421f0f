/*
 * Lists twenty-three pop-up kinds, valued zero to twenty-two in declaration order. Inserting a
 * member renumbers every later one, while appending after Auth keeps existing values.
 */
namespace VisualApplicationFramework
{
    public enum TypePopUp
    {
        Info,
        Attention,
        Error,
        Input,
        YesNo,
        LicenseGenerator,
        SelectAccount,
        CashSetting,
        SelectBottons,
        Wait,
        WaitOrCancel,
        WaitOrCancelOrEnd,
        NoButton,
        CashContent,
        CashOperation,
        CashOperationDeposit,
        CashOperationWithdrawal,
        CashOperationTransfer,
        CashOperationCheck,
        CashCounter,
        CashOperationNumpad,
        ItemInfo,
        Auth
    }
}
