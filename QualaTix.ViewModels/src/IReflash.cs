/*
 * Declares a contract whose implementers expose one parameterless Reflash method.
 */
namespace QualaTix.ViewModels
{
    public interface IReflash
    {
        void Reflash();
    }
}
