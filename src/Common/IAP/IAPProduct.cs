/*
 * Empty abstract base type; its protected constructor means it can only be subclassed.
 */
using Heyzap;

namespace Common.IAP
{
    public abstract class IAPProduct
    {
        protected IAPProduct()
        {
        }
    }
}
