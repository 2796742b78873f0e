/*
 * A typed widget base: after the untyped base update it casts the data to D and passes it to
 * HandleData. If the provider sent another data type, it logs an error instead.
 */
using Tools;
using UnityEngine;

namespace UI.MiniMap
{
    public abstract class MiniMapMarkerWidget<D> : MiniMapMarkerWidget where D : MiniMapMarkerData
    {
        public override void UpdateMarker(MiniMapMarkerData data)
        {
            base.UpdateMarker(data);

            D specificData = data as D;

            if (specificData != null)
            {
                HandleData(specificData);
            }
            else
            {
                Debug.LogError("Widget " + GetType() + " can not handle passed data of type: " + data.GetType());
            }
        }

        protected abstract void HandleData(D data);
    }
}
