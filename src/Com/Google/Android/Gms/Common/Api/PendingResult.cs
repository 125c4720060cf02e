/*
 * Callback contracts: a Result exposes its Status, and ResultCallback receives a typed Result
 * through onResult.
 */
using GooglePlayGames.OurUtils;
using UnityEngine;

namespace Com.Google.Android.Gms.Common.Api
{
    #region Interfaces
    public interface Result
    {
        Status getStatus();
    }

    public interface ResultCallback<R> where R : Result
    {
        void onResult(R arg_Result_1);
    }
    #endregion

}
