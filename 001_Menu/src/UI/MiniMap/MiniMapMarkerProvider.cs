/*
 * A typed provider base that ties the provider to its widget type W. It keeps one D instance and
 * refills it through RefreshData each time marker data is requested.
 */
using System;
using Tools;

namespace UI.MiniMap
{
    public abstract class MiniMapMarkerProvider<W, D> : MiniMapMarkerProvider
        where W : MiniMapMarkerWidget<D>
        where D : MiniMapMarkerData, new()
    {
        private D Data = new D();

        public sealed override Type RequiredMarkerType
        {
            get { return typeof(W); }
        }

        public sealed override MiniMapMarkerData GetMarkerData()
        {
            RefreshData(Data);
            return Data;
        }

        protected abstract void RefreshData(D data);
    }
}
