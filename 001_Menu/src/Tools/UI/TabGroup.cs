/*
 * Keeps one tab of a list selected, and each entry pairs a switch with its content panel. Start
 * takes DefaultTabIndex and gives each switch a back-reference and its list position, so a click
 * can call SetSelectedTab. It then applies the selection instantly; later changes animate and
 * raise OnTabChaged.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Tools.UI
{
    [ System.Serializable ]
    public class TabMapping
    {
        public TabSwitch  Switch;
        public TabContent Content;
    }

    public class TabGroup : MonoBehaviour
    {
        public event System.Action OnTabChaged;
        public int DefaultTabIndex;
        public List< TabMapping > TabMappings;

        /// <summary>
        /// The list indexer throws if the current index is outside TabMappings, for example when
        /// DefaultTabIndex is larger than the list.
        /// </summary>
        public TabMapping SelectedTab => TabMappings[ _CurrentTabIndex ];

        private int _CurrentTabIndex;

        private void Start()
        {
            _CurrentTabIndex = DefaultTabIndex;
            InitializeTabs();
            // Immediate, so no fade plays on first display; OnTabChaged is not raised here.
            RefreshSelection( immediate : true );
        }

        private void InitializeTabs()
        {
            for ( int tabIndex = 0;
                  tabIndex < TabMappings.Count;
                  tabIndex++ )
            {
                TabMapping tabMapping = TabMappings[ tabIndex ];
                tabMapping.Switch.Owner    = this;
                tabMapping.Switch.TabIndex = tabIndex;
            }
        }

        public void SetSelectedTab( int  tabIndex,
                                    bool immediate = false )
        {
            // There is no range check; an out-of-range index leaves every tab deselected, because
            // no tabIndex matches it in RefreshSelection.
            _CurrentTabIndex = tabIndex;
            RefreshSelection( immediate );

            OnTabChaged?.Invoke();
        }

        private void RefreshSelection( bool immediate = false )
        {
            for ( int tabIndex = 0;
                  tabIndex < TabMappings.Count;
                  tabIndex++ )
            {
                SetSelected( TabMappings[ tabIndex ],
                    tabIndex == _CurrentTabIndex,
                    immediate );
            }
        }

        private void SetSelected( TabMapping tabMapping,
                                  bool       value,
                                  bool       immediate = false )
        {
            tabMapping.Switch.SetSelected( value,
                immediate );
            tabMapping.Content.SetSelected( value,
                immediate );
        }
    }
}
