/*
 * Typed layer over the non-generic MarkerWidget. The sealed UpdateMarker first runs the base
 * update, then casts the data to D and passes it to HandleData, or logs an error when the type
 * does not match.
 */
using UnityEngine;

namespace UI.Markers
{
    public abstract class MarkerWidget<D> : MarkerWidget where D : MarkerData
    {
        protected abstract void HandleData(D data);

        public sealed override void UpdateMarker(MarkerData data)
        {
            base.UpdateMarker(data);

            var type_specified_data = data as D;
            if(type_specified_data!=null)
            {
                HandleData(type_specified_data);
            }
            else
            {
                Debug.LogError("Widget " + GetType() + " can not handle passed data of type: " + data.GetType());
            }
        }
    }
}
