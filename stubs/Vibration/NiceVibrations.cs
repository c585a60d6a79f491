// NiceVibrations（端末の振動）の代替（スタンドイン）：振動を出力するだけ
using UnityStandIn;

namespace MoreMountains.NiceVibrations
{
    /// <summary> 振動の種類 </summary>
    public enum HapticTypes
    {
        /// <summary> 軽い衝撃 </summary>
        LightImpact,
        /// <summary> 重い衝撃 </summary>
        HeavyImpact,
    }

    /// <summary> 振動の管理 </summary>
    public static class MMVibrationManager
    {
        /// <summary> 振動させる </summary>
        public static void Haptic(HapticTypes type_)
        {
            Host.Print("~ vibrate " + type_);
        }
    }
}
