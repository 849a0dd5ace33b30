/*
 * Queues resource instantiation requests and carries them out in the next FixedUpdate, creating
 * each object under its locator transform and then invoking that request's callback with the
 * result. Awake must run before either Instantiate overload is called, since it creates the queue.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DeferredInstantiation : MonoBehaviour
{
    public struct InstantiationParameters
    {
        public ResourcesObject Resource { get; set; }
        public Transform Locator { get; set; }
        public Action<GameObject> OnCreatedEvent { get; set; }
    }

    List<InstantiationParameters> Resources { get; set; }

    void Awake()
    {
        Resources = new List<InstantiationParameters>();
    }

    void FixedUpdate()
    {
        if(Resources.Count > 0)
        {
            // Callbacks that queue more here add to a fresh list, which runs in the next FixedUpdate.
            List<InstantiationParameters> pending = Resources;
            Resources = new List<InstantiationParameters>();
            foreach (InstantiationParameters parameters in pending)
            {
                // GameResourcesObject.Instantiate returns null for a null or empty-path resource,
                // so a callback can receive null.
                GameObject effect = GameResourcesObject.Instantiate(parameters.Resource, parameters.Locator);
                if (parameters.OnCreatedEvent != null)
                {
                    parameters.OnCreatedEvent(effect);
                }
            }
            
            // Releases the processed entries; because of the swap above, new requests are never in
            // this list.
            pending.Clear();
        }
    }

    public void Instantiate(ResourcesObject obj, Action<GameObject> onCreatedEvent = null)
    {
        InstantiationParameters param = new InstantiationParameters();
        param.Resource = obj;
        // This overload parents the new object under this component's own transform.
        param.Locator = transform;
        param.OnCreatedEvent = onCreatedEvent;
        Resources.Add(param);
    }

    public void Instantiate(ResourcesObject obj, Transform locator, Action<GameObject> onCreatedEvent)
    {
        InstantiationParameters param = new InstantiationParameters();
        param.Resource = obj;
        param.Locator = locator;
        param.OnCreatedEvent = onCreatedEvent;
        Resources.Add(param);
    }


}
