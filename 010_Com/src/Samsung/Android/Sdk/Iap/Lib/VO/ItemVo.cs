using System;
using Android.Runtime;

namespace Com.Samsung.Android.Sdk.Iap.Lib.VO
{
    /// <summary>
    /// One item of the store's catalog (SamsungIapHelper.GetItemList); its id, price and currency
    /// are the BaseVo fields.
    /// </summary>
    [Register("com/samsung/android/sdk/iap/lib/vo/ItemVo", DoNotGenerateAcw = true)]
    public partial class ItemVo : BaseVo
    {
        internal static new IntPtr java_class_handle;

        protected ItemVo(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        internal static new IntPtr class_ref
        {
            get { return JNIEnv.FindClass("com/samsung/android/sdk/iap/lib/vo/ItemVo", ref java_class_handle); }
        }

        protected override IntPtr ThresholdClass
        {
            get { return class_ref; }
        }

        protected override Type ThresholdType
        {
            get { return typeof(ItemVo); }
        }
    }
}
