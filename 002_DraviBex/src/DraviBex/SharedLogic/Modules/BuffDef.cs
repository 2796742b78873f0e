/*
 * A plain serializable record for one buff row: an owner id and a float value, together with the
 * value mode, parameter type, component type and ship type that qualify it.
 */
using DraviBex.SharedLogicBase;
using UnityDI;

namespace DraviBex.SharedLogic.Modules
{
    [System.Serializable]
    public class BuffDef
    {
        public string Id;
        public string OwnerId;
        public CompilationType ValueMode;
        public float Value;
        public string ParameterType;
        public ComponentType ComponentType;
        public BuffShipType ShipType;
    }
}
