/*
 * DDNANotifications keeps a handle to the Java notifications class and forwards MarkUnityLoaded
 * and Register to it as static Java calls. Product and Transaction close their generic base types
 * over themselves, so they can be used without type arguments.
 */
using UnityEngine;

namespace DeltaDNA.Android {
    internal class DDNANotifications {

        private AndroidJavaClass ddnaNotifications;

        public DDNANotifications() {
            ddnaNotifications = new AndroidJavaClass("com.deltadna.android.sdk.notifications.DDNANotifications");
        }

        public void MarkUnityLoaded() {
            ddnaNotifications.CallStatic("markUnityLoaded");
        }

        public void Register(AndroidJavaObject context, bool secondary) {
            ddnaNotifications.CallStatic("register", context, secondary);
        }
    }

    public class Utils {
        /// <summary>
        /// Holds the same Java class name that the DDNANotifications constructor uses, but as a
        /// separate literal, so renaming the class means changing both.
        /// </summary>
        public const string DdnaNotificationsClassName = "com.deltadna.android.sdk.notifications.DDNANotifications";
    }

}
namespace DeltaDNA {
    public class Product : Product<Product> {
    }

    public class Transaction : Transaction<Transaction> {
        public Transaction(string name, string type, Product productsReceived, Product productsSpent) : base(name, type, productsReceived, productsSpent) {
        }
    }
}
