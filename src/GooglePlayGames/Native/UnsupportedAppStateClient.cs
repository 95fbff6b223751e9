/*
 * Stands in for an AppStateClient where app state cannot be used. Each operation throws
 * NotImplementedException with the message given at construction, and the listener is never
 * called.
 */
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.OurUtils;

namespace GooglePlayGames.Native
{
    internal class UnsupportedAppStateClient : AppStateClient
    {
        private readonly string mMessage;

        internal UnsupportedAppStateClient(string message)
        {
            // The message is passed through Misc.CheckNotNull before it is stored.
            mMessage = Misc.CheckNotNull(message);
        }

        #region AppStateClient implementation

        public void LoadState(int slot, OnStateLoadedListener listener)
        {
            throw new NotImplementedException(mMessage);
        }

        public void UpdateState(int slot, byte[] data, OnStateLoadedListener listener)
        {
            throw new NotImplementedException(mMessage);
        }

        #endregion
    }
}
