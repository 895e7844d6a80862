/*
 * Gives gstTax, a BllDisposable subclass, a parameterless constructor that adds nothing beyond the
 * base constructor.
 */
using BLL;

namespace GST
{
    public partial class gstTax : BllDisposable
    {
        public gstTax()
        {
        }
    }
}
