using System;

namespace UI.MiniMap
{
    /// <summary>
    /// Minimap widget prefabs from Resources, loaded on first use. A prefab is found by the type of
    /// its widget, not by its name, so each prefab in the folder carries a different widget type.
    /// </summary>
    public static class MiniMapMarkerResourcesCache
    {
        private static readonly WidgetCache _Widgets = new WidgetCache("Prefabs/Markers/MiniMap");

        public static MiniMapMarkerWidget GetMarker(Type widgetType)
        {
            return _Widgets.Get(widgetType);
        }

        private class WidgetCache : ResourceCache<Type, MiniMapMarkerWidget>
        {
            public WidgetCache(string path) : base(path) { }

            protected override Type RestoreKey(MiniMapMarkerWidget value, int index)
            {
                return value.GetType();
            }
        }
    }
}
