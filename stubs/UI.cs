// Stand-in for Unity's UnityEvent, the UI package's Slider and TextMesh Pro's text and input field.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Events {
    public class UnityEvent<T0> {
        readonly List<Action<T0>> calls = new List<Action<T0>>();
        public void AddListener(Action<T0> call) => calls.Add(call);
        public void Invoke(T0 arg) {
            foreach (var call in calls.ToList()) call(arg);
        }
    }
}

namespace UnityEngine.UI {
    public class Slider : MonoBehaviour {
        public float minValue, maxValue = 1;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        float current;

        // Clamped to minValue..maxValue; a change calls the listeners.
        public float value {
            get => current;
            set {
                value = Mathf.Clamp(value, minValue, maxValue);
                if (value == current) return;
                current = value;
                onValueChanged.Invoke(current);
            }
        }
    }
}

namespace TMPro {
    public class TMP_Text : MonoBehaviour {
        public string text;
    }

    // Setting text calls nothing; onEndEdit is called when the player ends an edit.
    public class TMP_InputField : MonoBehaviour {
        public string text;
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();
    }
}
