/*
 * Exposes the Java class com.onesignal.OSNotificationReceivedResult to C# as a wrapper object
 * whose properties read and write the Java object's isAppInFocus, payload and restoring fields
 * through JNI. Each property looks up its JNI field ID the first time it is used and keeps it in a
 * static shared by all instances. class_ref resolves the Java class those lookups need. The public
 * constructor creates the underlying Java object, and the protected one wraps a Java reference
 * that already exists.
 */
using System;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Speech;
using Android.Runtime;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Webkit;
using Android.Locations;
using Android.Widget;
using Android.OS;
using Android.Bluetooth;
using Android.Content.Res;
using ModTask = System.Threading.Tasks.Task;
using Java.Lang;
using Javax.Net.Ssl;
using Javax.Crypto.Interfaces;
using Org.Json;
using Android.Runtime;
namespace Com.OneSignal.Android {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.onesignal']/class[@name='OSNotificationReceivedResult']"
	[global::Android.Runtime.Register ("com/onesignal/OSNotificationReceivedResult", DoNotGenerateAcw=true)]
	public class OSNotificationReceivedResult : Java.Lang.Object {

		// Metadata.xml XPath field reference: path="/api/package[@name='com.onesignal']/class[@name='OSNotificationReceivedResult']/field[@name='isAppInFocus']"
		[Register ("isAppInFocus")]
		public bool IsAppInFocus {
			get {
				// The field ID is cached after the first lookup, and getter and setter share it;
				// "Z" is the JNI signature for a Java boolean.
				if (id_isAppInFocus_fieldId == IntPtr.Zero) {
					id_isAppInFocus_fieldId = JNIEnv.GetFieldID (class_ref, "isAppInFocus", "Z");
				}

				return JNIEnv.GetBooleanField (Handle, id_isAppInFocus_fieldId);
			}
			set {
				if (id_isAppInFocus_fieldId == IntPtr.Zero) {
					id_isAppInFocus_fieldId = JNIEnv.GetFieldID (class_ref, "isAppInFocus", "Z");
				}

				JNIEnv.SetField (Handle, id_isAppInFocus_fieldId, value);
			}
		}
		static IntPtr id_isAppInFocus_fieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.onesignal']/class[@name='OSNotificationReceivedResult']/field[@name='payload']"
		[Register ("payload")]
		public OSNotificationPayload Payload {
			get {
				if (id_payload_fieldId == IntPtr.Zero) {
					// Object fields are looked up with the full JNI type descriptor of the Java
					// class, ending in a semicolon.
					id_payload_fieldId = JNIEnv.GetFieldID (class_ref, "payload", "Lcom/onesignal/OSNotificationPayload;");
				}

				var __ret = JNIEnv.GetObjectField (Handle, id_payload_fieldId);
				// TransferLocalRef hands the local reference returned by GetObjectField to the
				// returned wrapper, which becomes responsible for releasing it.
				return global::Java.Lang.Object.GetObject<Com.OneSignal.Android.OSNotificationPayload> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (id_payload_fieldId == IntPtr.Zero) {
					id_payload_fieldId = JNIEnv.GetFieldID (class_ref, "payload", "Lcom/onesignal/OSNotificationPayload;");
				}

				// A temporary local reference to the value's Java object is what gets stored; the
				// finally block deletes it even if SetField throws.
				IntPtr local_value = JNIEnv.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, id_payload_fieldId, local_value);
				} finally {
					JNIEnv.DeleteLocalRef (local_value);
				}
			}
		}
		static IntPtr id_payload_fieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.onesignal']/class[@name='OSNotificationReceivedResult']/field[@name='restoring']"
		[Register ("restoring")]
		public bool Restoring {
			get {
				if (id_restoring_fieldId == IntPtr.Zero) {
					id_restoring_fieldId = JNIEnv.GetFieldID (class_ref, "restoring", "Z");
				}

				return JNIEnv.GetBooleanField (Handle, id_restoring_fieldId);
			}
			set {
				if (id_restoring_fieldId == IntPtr.Zero) {
					id_restoring_fieldId = JNIEnv.GetFieldID (class_ref, "restoring", "Z");
				}

				JNIEnv.SetField (Handle, id_restoring_fieldId, value);
			}
		}
		static IntPtr id_restoring_fieldId;

		internal static IntPtr java_class_handle;
		/// <summary>
		/// FindClass receives java_class_handle by ref, so the class is looked up once and the
		/// stored handle is reused on later calls.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/onesignal/OSNotificationReceivedResult", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (OSNotificationReceivedResult); }
		}

		/// <summary>
		/// Wraps an existing Java reference; transfer decides whether this wrapper owns that
		/// reference.
		/// </summary>
		protected OSNotificationReceivedResult (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_ctor;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.onesignal']/class[@name='OSNotificationReceivedResult']/constructor[@name='OSNotificationReceivedResult' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public OSNotificationReceivedResult () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero Handle means the base constructor already attached a Java object, so no
			// new instance is created.
			if (Handle != IntPtr.Zero)
				return;

			// For a managed subclass, the Java instance is created from the subclass's own type,
			// so the Java class registered for that subclass is the one built.
			if (GetType () != typeof (OSNotificationReceivedResult)) {
				SetHandle (
						JNIEnv.StartCreateInstance (GetType (), "()V"),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, "()V");
				return;
			}

			if (id_ctor == IntPtr.Zero) {
				// "<init>" with "()V" selects the Java no-argument constructor; its method ID is
				// cached like the field IDs.
				id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
			}

			SetHandle (
					JNIEnv.StartCreateInstance (class_ref, id_ctor),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
		}
	}
}
