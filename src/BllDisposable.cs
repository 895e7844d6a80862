using System;

namespace BLL
{
    /// <summary>
    /// Base of the business classes: holds nothing of its own to release.
    /// </summary>
    public class BllDisposable : IDisposable
    {
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }
}
