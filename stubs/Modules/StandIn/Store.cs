// Stand-in host/test switches (no Unity counterpart) for the Unity IAP store: product metadata and the tests-only paid answer.
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;

namespace UnityEngine.StandIn
{
    public static class Store
    {
        static readonly Dictionary<string, ProductMetadata> metadata = new Dictionary<string, ProductMetadata>();
        static readonly List<KeyValuePair<object, Action>> answers = new List<KeyValuePair<object, Action>>();
        static StoreAnswerer answerer;
        static bool paidForTests;
        static int transactions;

        // The store metadata a product gets when the store initialises (products without it get empty strings and price 0).
        public static void SetMetadata(string productId, string localizedPriceString, string title, string description, string isoCurrencyCode, decimal price)
        {
            metadata[productId] = new ProductMetadata(localizedPriceString, title, description, isoCurrencyCode, price);
        }

        // Only a test may switch this on: purchases are then answered paid (ProcessPurchase with a receipt).
        public static void AnswerPaidForTestsOnly(bool paid)
        {
            paidForTests = paid;
        }

        internal static bool PaidForTests
        {
            get { return paidForTests; }
        }

        internal static void ResetStandIn()
        {
            paidForTests = false;
            metadata.Clear();
            answers.Clear();
            transactions = 0;
            answerer = null;
        }

        internal static ProductMetadata MetadataFor(string productId)
        {
            ProductMetadata m;
            if (productId != null && metadata.TryGetValue(productId, out m))
            {
                return new ProductMetadata(m.localizedPriceString, m.localizedTitle, m.localizedDescription, m.isoCurrencyCode, m.localizedPrice);
            }
            return new ProductMetadata();
        }

        internal static string NextTransactionId()
        {
            transactions++;
            return "StandIn." + transactions;
        }

        // Queues an answer for the next frame; answers to a listener that has been destroyed are dropped.
        internal static void Answer(object listener, Action answer)
        {
            answers.Add(new KeyValuePair<object, Action>(listener, answer));
            if (answerer == null)
            {
                GameObject go = new GameObject("StandIn Store");
                Object.DontDestroyOnLoad(go);
                answerer = go.AddComponent<StoreAnswerer>();
            }
        }

        // Delivers the answers queued before this frame, oldest first; those queued meanwhile wait a frame.
        internal static void DeliverAnswers()
        {
            int due = answers.Count;
            for (int i = 0; i < due && answers.Count > 0; i++)
            {
                KeyValuePair<object, Action> answer = answers[0];
                answers.RemoveAt(0);
                Object unityObject = answer.Key as Object;
                if (!ReferenceEquals(unityObject, null) && unityObject == null)
                {
                    continue;
                }
                answer.Value();
            }
        }
    }

    // The store's hidden messenger: delivers queued answers once a frame.
    internal sealed class StoreAnswerer : MonoBehaviour
    {
        private void Update()
        {
            Store.DeliverAnswers();
        }
    }
}
