/*
 * Sends analytics to the Java class m_kontagent through JNI on Android. The constructor resolves
 * the JNI method IDs once and the later calls reuse them. ResumeSession starts a session with the
 * current activity and then sends device information. PauseSession stops the session.
 * MonetisationEvent and CustomEvent pass their data as a java.util.HashMap. Off Android, each
 * method does nothing.
 */
using UnityEngine;
using System;

public class Kontagent_Android : KontagentPlatform
{
    private AndroidJavaClass m_kontagent = null;
    private string m_apiKey = string.Empty;
    private bool m_testMode = false;
    private bool m_sendMonetisationEvents = false;
    /// <summary>
    /// Cached JNI method IDs; they stay IntPtr.Zero unless the constructor runs on Android.
    /// </summary>
    private IntPtr m_hashMapPutMethod = IntPtr.Zero;
    private IntPtr m_kontagentSendDeviceInfoMethod = IntPtr.Zero;
    private IntPtr m_kontagentStartSessionMethod = IntPtr.Zero;
    /// <summary>
    /// Looked up only when monetisation events are enabled, and only used under that same flag.
    /// </summary>
    private IntPtr m_kontagentRevenueTrackingMethod = IntPtr.Zero;

    /// <summary>
    /// Must be constructed on Android before any other call, because the methods rely on
    /// m_kontagent and the cached IDs set here.
    /// </summary>
    public Kontagent_Android(string apiKey, bool testMode, bool sendMonetisationEvents)
    {
		m_apiKey = apiKey;
		m_testMode = testMode;
        m_sendMonetisationEvents = sendMonetisationEvents;
		
		if (Application.platform == RuntimePlatform.Android)
		{
	        m_kontagent = new AndroidJavaClass("com.kontagent.Kontagent");

			IntPtr hashMapClass = AndroidJNI.FindClass("java/util/HashMap");

			// The signature is HashMap.put taking two Objects and returning an Object; the same ID
			// adds every key and value later.
			m_hashMapPutMethod = AndroidJNIHelper.GetMethodID(hashMapClass, "put", "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");
			// The trailing true marks the method IDs as static, matching CallStaticVoidMethod
			// later.
			m_kontagentSendDeviceInfoMethod = AndroidJNIHelper.GetMethodID(m_kontagent.GetRawClass(), "sendDeviceInformation","(Ljava/util/HashMap;)V", true);
			m_kontagentStartSessionMethod = AndroidJNIHelper.GetMethodID(m_kontagent.GetRawClass(), "startSession", "(Ljava/lang/String;Landroid/content/Context;Ljava/lang/String;)V", true);
			if (m_sendMonetisationEvents)
			{
				m_kontagentRevenueTrackingMethod = AndroidJNIHelper.GetMethodID(m_kontagent.GetRawClass(), "revenueTracking","(ILjava/util/HashMap;)V", true);
			}
		}
    }

    public override void ResumeSession()
    {
		if (Application.platform == RuntimePlatform.Android)
		{
			// The current activity is passed to startSession as its Context argument.
			AndroidJavaClass unityActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
	        AndroidJavaObject currentActivity = unityActivity.GetStatic<AndroidJavaObject>("currentActivity");

			// Start a session.
			string envString = m_testMode ? m_kontagent.GetStatic<string>("TEST_MODE") : m_kontagent.GetStatic<string>("PRODUCTION_MODE");

			object[] args = new object[3];
			args[0] = m_apiKey;
			args[1] = currentActivity;
			args[2] = envString;
			// CreateJNIArgArray turns the C# strings and objects into JNI values.
			// DeleteJNIArgArray releases what it created, so each call is paired with one.
			jvalue[] jniArgs3 = AndroidJNIHelper.CreateJNIArgArray(args);
			AndroidJNI.CallStaticVoidMethod(m_kontagent.GetRawClass(), m_kontagentStartSessionMethod, jniArgs3);
			AndroidJNIHelper.DeleteJNIArgArray(args, jniArgs3);

			// Send version string.
			string appVersion = MelriLor.Core.Parameters.AppVersion;
			// With a version, the device information is a map holding just "v_maj". Without one,
			// the same method is called with a null map.
			if (!string.IsNullOrEmpty(appVersion))
			{
				// The using blocks dispose the Java map, keys and values once the call is done.
				using (AndroidJavaObject jsonMap = new AndroidJavaObject("java.util.HashMap"))
				{
					// This two-slot array is reused as the argument list for put.
					object[] keyValuePair = new object[2];

					using (AndroidJavaObject jKey = new AndroidJavaObject("java.lang.String", "v_maj"))
					using (AndroidJavaObject jValue = new AndroidJavaObject("java.lang.String", appVersion))
					{
						keyValuePair[0] = jKey;
						keyValuePair[1] = jValue;
						jvalue[] jniArgs4 = AndroidJNIHelper.CreateJNIArgArray(keyValuePair);
						AndroidJNI.CallObjectMethod(jsonMap.GetRawObject(), m_hashMapPutMethod, jniArgs4);
						AndroidJNIHelper.DeleteJNIArgArray(keyValuePair, jniArgs4);
					}

					m_kontagent.CallStatic("sendDeviceInformation", jsonMap);
				}
			}
			else
			{
				object[] args2 = new object[1];
				args2[0] = null;
				jvalue[] jniArgs1b = AndroidJNIHelper.CreateJNIArgArray(args2);
				AndroidJNI.CallStaticVoidMethod(m_kontagent.GetRawClass(), m_kontagentSendDeviceInfoMethod, jniArgs1b);
				AndroidJNIHelper.DeleteJNIArgArray(args2, jniArgs1b);
			}
		}
    }
    /// <summary>
    /// Stops the session that ResumeSession started.
    /// </summary>
    public override void PauseSession()
    {
        if (Application.platform == RuntimePlatform.Android)
		{
			m_kontagent.CallStatic("stopSession");
		}
    }

    public override void MonetisationEvent(string currency_code, int cents)
    {
        // When monetisation is off, nothing is sent.
        if (!m_sendMonetisationEvents)
            return;

		if (Application.platform == RuntimePlatform.Android)
		{
			object[] args = new object[2];
			// The amount goes as an int in cents together with a null map.
			args[0] = cents;
			args[1] = null;
			jvalue[] jniArgs = AndroidJNIHelper.CreateJNIArgArray(args);
			AndroidJNI.CallStaticVoidMethod(m_kontagent.GetRawClass(), m_kontagentRevenueTrackingMethod, jniArgs);
			AndroidJNIHelper.DeleteJNIArgArray(args, jniArgs);
		}
    }

    /// <summary>
    /// Builds a map of event fields and sends it with customEvent under the given name. A string
    /// field is added only when it is non-empty, and a number only when it is above zero. For
    /// example, st1 "a", st2 "", value 5 and level 0 give {st1:"a", v:"5", data}. The "data" entry
    /// is always added.
    /// </summary>
    protected override void CustomEvent(string st1, string st2, string st3, string name, int value, int level, string data)
    {
		if (Application.platform == RuntimePlatform.Android)
		{
	        using (AndroidJavaObject jsonMap = new AndroidJavaObject("java.util.HashMap"))
	        {
	            // Set up a JNI representation of the message
	            object[] keyValuePair = new object[2];

				if (!string.IsNullOrEmpty(st1))
				{
					using (AndroidJavaObject jKey = new AndroidJavaObject("java.lang.String", "st1"))
					using (AndroidJavaObject jValue = new AndroidJavaObject("java.lang.String", st1))
					{
						keyValuePair[0] = jKey;
						keyValuePair[1] = jValue;
						jvalue[] jniArgs1 = AndroidJNIHelper.CreateJNIArgArray(keyValuePair);
						AndroidJNI.CallObjectMethod(jsonMap.GetRawObject(), m_hashMapPutMethod, jniArgs1);
						AndroidJNIHelper.DeleteJNIArgArray(keyValuePair, jniArgs1);
					}
				}

				if (!string.IsNullOrEmpty(st2))
				{
					using (AndroidJavaObject jKey = new AndroidJavaObject("java.lang.String", "st2"))
					using (AndroidJavaObject jValue = new AndroidJavaObject("java.lang.String", st2))
					{
						keyValuePair[0] = jKey;
						keyValuePair[1] = jValue;
						jvalue[] jniArgs1 = AndroidJNIHelper.CreateJNIArgArray(keyValuePair);
						AndroidJNI.CallObjectMethod(jsonMap.GetRawObject(), m_hashMapPutMethod, jniArgs1);
						AndroidJNIHelper.DeleteJNIArgArray(keyValuePair, jniArgs1);
					}
				}

				if (!string.IsNullOrEmpty(st3))
				{
					using (AndroidJavaObject jKey = new AndroidJavaObject("java.lang.String", "st3"))
					using (AndroidJavaObject jValue = new AndroidJavaObject("java.lang.String", st3))
					{
						keyValuePair[0] = jKey;
						keyValuePair[1] = jValue;
						jvalue[] jniArgs1 = AndroidJNIHelper.CreateJNIArgArray(keyValuePair);
						AndroidJNI.CallObjectMethod(jsonMap.GetRawObject(), m_hashMapPutMethod, jniArgs1);
						AndroidJNIHelper.DeleteJNIArgArray(keyValuePair, jniArgs1);
					}
				}

				// Numbers are sent as Java strings, not as integers.
				if (value > 0)
				{
					using (AndroidJavaObject jKey = new AndroidJavaObject("java.lang.String", "v"))
					using (AndroidJavaObject jValue = new AndroidJavaObject("java.lang.String", value.ToString()))
					{
						keyValuePair[0] = jKey;
						keyValuePair[1] = jValue;
						jvalue[] jniArgs1 = AndroidJNIHelper.CreateJNIArgArray(keyValuePair);
						AndroidJNI.CallObjectMethod(jsonMap.GetRawObject(), m_hashMapPutMethod, jniArgs1);
						AndroidJNIHelper.DeleteJNIArgArray(keyValuePair, jniArgs1);
					}
				}

				if (level > 0)
				{
					using (AndroidJavaObject jKey = new AndroidJavaObject("java.lang.String", "l"))
					using (AndroidJavaObject jValue = new AndroidJavaObject("java.lang.String", level.ToString()))
					{
						keyValuePair[0] = jKey;
						keyValuePair[1] = jValue;
						jvalue[] jniArgs1 = AndroidJNIHelper.CreateJNIArgArray(keyValuePair);
						AndroidJNI.CallObjectMethod(jsonMap.GetRawObject(), m_hashMapPutMethod, jniArgs1);
						AndroidJNIHelper.DeleteJNIArgArray(keyValuePair, jniArgs1);
					}
				}

				// data is added whether or not it is empty.
				using (AndroidJavaObject jKey = new AndroidJavaObject("java.lang.String", "data"))
				using (AndroidJavaObject jValue = new AndroidJavaObject("java.lang.String", data))
				{
					keyValuePair[0] = jKey;
					keyValuePair[1] = jValue;

					jvalue[] jniArgs = AndroidJNIHelper.CreateJNIArgArray(keyValuePair);
					AndroidJNI.CallObjectMethod(jsonMap.GetRawObject(), m_hashMapPutMethod, jniArgs);
					AndroidJNIHelper.DeleteJNIArgArray(keyValuePair, jniArgs);
				}

	            m_kontagent.CallStatic("customEvent", name, jsonMap);
	        }
		}
    }

}
