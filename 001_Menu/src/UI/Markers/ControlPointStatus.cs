/*
 * At Start, builds one marker element per control point, ordered by name, from each point's marker
 * data. Every element is then recolored each frame.
 */
using System.Collections.Generic;
using System.Linq;
using UI.Markers;
using U = UnityEngine;

namespace UI.Markers
{
    public class ControlPointStatus : U.MonoBehaviour
    {
        public ControlPointMarkerElement ControlPointMarkerElement;

        private readonly List<ControlPointMarkerElement> _Elements = new List<ControlPointMarkerElement>();

        private void Start()
		{
			// Only points registered when Start runs get an element; points added later get none.
			foreach (var point in ControlPoint.ControlPoints.Values.OrderBy(a => a.Name))
			{
                var instance = U.Object.Instantiate(ControlPointMarkerElement, transform);
                var data = (ControlPointMarkerData)point.MarkerProvider.GetMarkerData();
                instance.SetMarkerData(data);

				_Elements.Add(instance);
			}
		}

        private void Update()
        {
			foreach (var element in _Elements)
			{
                element.Colorize();
			}
        }
    }
}
