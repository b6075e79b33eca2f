/*
 * Base component whose logging helpers print only while DebugOutput is set, prefixing each line
 * with the concrete type name and attaching a context object. The pair, list and multi-argument
 * helpers build one string and pass it to DebugLog(object, Object), while DebugLogError logs
 * whether or not DebugOutput is set.
 */
using UnityEngine;
using System.Linq;

namespace Elnetec {
	
	public class DebuggableMonoBehaviour : MonoBehaviour {
		
		public bool DebugOutput;
		
		public void DebugLogPairs (params object[] values) {
			
			if (!DebugOutput) {
				return;
			}
			
			// An odd count can't be split into pairs, so the values are joined with spaces
			// instead. For example, ("a",1,"b") prints "a 1 b", while ("a",1,"b",2) prints "a = 1
			// - b = 2".
			if (values.Length % 2 == 1) {
				DebugLog (string.Join (" ", values
                        .Select(m => m.ToString())
                        .ToArray()));
			 	return;
			}
			
			string[] pairs = new string[values.Length/2];
			for (int i=0 ; i < values.Length/2 ; i++) {
				pairs[i] = values[2*i] + " = " + values[2*i + 1];
			}
			DebugLog (string.Join (" - ", pairs));
		}

		public void DebugLogEnumerable<T> (string message, System.Collections.Generic.IEnumerable<T> enumerable) {
			
			if (!DebugOutput) {
				return;
			}

			message = message + " " + string.Join (", ", enumerable
                                             .Select(m => "'" + m + "'")
                                             .ToArray());
			DebugLog (message);
		}
		
		public void DebugLog (params object[] messages) {
			
			if (!DebugOutput) {
				return;
			}
			
			string message = string.Join (" ", messages
			                               .Select(m => m.ToString())
			                               .ToArray());
			DebugLog (message);
		}
		
		public void DebugLog (object message, Object context = null) {
			// Without a context, the log falls back to this component so the console entry still
			// points to it.
			if (context == null) {
				context = this;
			}
			if (DebugOutput) {
				Debug.Log ("[" + GetType () + "] " + message, context);
			}
		}
		
		public void DebugLogError (object message, Object context = null) {
			if (context == null) {
				context = this;
			}
			Debug.LogError ("[" + name + ":" + GetType () + "] " + message, context);
		}
	}
}
