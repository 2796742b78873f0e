/*
 * Defines the base marker payload and a generic provider that reuses one D instance, refreshing it
 * in place each time GetMarkerData is called.
 */
using System;
using CommonProtocol;
using UnityEngine;

namespace UI.Markers
{
    public class MarkerData
    {
        public Vector3 WorldPosition;
    }
}

namespace UI.Markers
{
    public abstract class MarkerProvider<W, D> : MarkerProvider where W : MarkerWidget<D> where D : MarkerData, new()
    {
        private readonly D Data = new D();
        /// <summary>
        /// Sealed so that a provider always reports the widget type W it was declared with.
        /// </summary>
        public sealed override Type RequiredMarkerType => typeof(W);
        public sealed override MarkerData GetMarkerData()
        {
            RefreshData(Data);

            return Data;
        }
        protected abstract void RefreshData(D data);
    }
}
