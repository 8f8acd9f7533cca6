/*
 * Three history views with the fixed values 0, 1 and 2.
 */
namespace QualaTix.Models
{
    public enum OrderHistoryType
    {
        OrderHistoryDetail = 0
        , PaymentHistory = 1
        , Penalty = 2
    }
}
