/*
 * Subclasses build a tree in Build. The generic base adds a lazily created shared instance per
 * builder type, created through the parameterless constructor.
 */
namespace Tools.BehaviourTree {
	public abstract class BehaviourTreeBuilder {
		public abstract BehaviourTree Build();
	}

    public abstract class BehaviourTreeBuilder<T> : BehaviourTreeBuilder where T : BehaviourTreeBuilder, new() {
        private static T _Instance;
        public static T Instance {
            get {
                if (_Instance == null) {
                    _Instance = new T();
                }
                return _Instance;
            }
        }
    }
}
