using UnityEngine;
using System;
 
/// <summary>
/// Schedules one local Android notification each time the component is enabled. It passes the
/// scrolling text, the title, the vocabulary message and the delay in whole seconds to the Java
/// notifier class.
/// </summary>
public class PushNotify : MonoBehaviour
{
    private Vocabulary voc;
    private int period;
    private int firstRun;

    [SerializeField]
    private PushMessage message = new PushMessage();

    private void OnEnable()
    {
        voc = gameObject.GetComponent<Vocabulary>();
		AndroidJavaObject javaAndroidPlugin = new AndroidJavaObject("com.zeljkosassets.notifications.Notifier");

		// The delay is truncated to whole seconds by the int cast.
		javaAndroidPlugin.CallStatic("sendNotification", message.GetScrollingText(), message.GetTitle(), message.GetMessage(voc), (int)message.timeSpan.TotalSeconds);
		javaAndroidPlugin.Dispose();

 
    }


    /// <summary>
    /// An editor context-menu entry that logs the delay that would currently be used.
    /// </summary>
    [ContextMenu("TestMessageTimeSpan")]
    void TestMessageTimeSpan()
    {
        Debug.Log(message.timeSpan);
    }

    [Serializable]
    class PushMessage
    {
        [SerializeField]
        int _messageVocIndex;
        [SerializeField]
        int _hours;
        [SerializeField]
        int _minutes;
        [SerializeField]
        int _seconds;

        [SerializeField]
        string _title = "Endless TD - Savior of the Humanity";
        [SerializeField]
        string _scrollingText = String.Empty;
        [Space(10f)]
        [SerializeField]
        DayOfWeek _dayOfWeek = DayOfWeek.Friday;

        public string GetTitle()
        {
            return _title;
        }

        public string GetScrollingText()
        {
            return _scrollingText;
        }

        public string GetMessage(Vocabulary voc)
        {
            // An index outside the vocabulary returns a placeholder instead of throwing.
            if (_messageVocIndex >= 0 && _messageVocIndex < voc.text.Length)
            {
                return voc.text[_messageVocIndex];
            }
            else
            {
                return "<<NoMessage>>";
            }
        }

        public TimeSpan timeSpan
        {
            get
            {
                var targetTime = new TimeSpan(_hours, _minutes, _seconds);
                DateTime today = DateTime.Now;
                // Subtracting DayOfWeek values gives an offset from -6 to 6 days. On Wednesday at
                // 10:00, with Friday 18:00 set, the result is Friday 18:00 of the same week.
                DateTime date = DateTime.Today.AddDays(_dayOfWeek - DateTime.Now.DayOfWeek).AddHours(_hours).AddMinutes(_minutes).AddSeconds(_seconds);
                if (date <= today)
                    date = date.AddDays(7);
                // Continuing the Friday example, this returns 2 days and 8 hours, which is 201,600
                // seconds.
                return date - today;
            }
        }
    }
}
