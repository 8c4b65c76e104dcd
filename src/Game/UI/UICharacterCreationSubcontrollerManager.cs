/*
 * Manages a chain of subcontrollers linked one way through TryGetNext, starting at
 * FirstSubcontroller, and tracks which one is current. Forward moves follow the link. Backward
 * moves walk the chain from the start to find the node whose next is the current one. MoveTo
 * switches only to a member of the chain: it hides the old subcontroller, shows the new one and
 * tells the owner the customization category is now None.
 */
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game.UI
{
    public abstract class UICharacterCreationSubcontrollerManager : UICharacterCreationElement
    {
        public abstract ISubcontroller FirstSubcontroller { get; set; }
        private ISubcontroller m_currentCustomizationCategory;

        /// <summary>
        /// Falls back lazily to FirstSubcontroller while nothing has been chosen, so the first
        /// lookup lands on the head of the chain.
        /// </summary>
        protected ISubcontroller m_currentSubcontroller
        {
            get
            {
                if (m_currentCustomizationCategory == null && FirstSubcontroller != null)
                {
                    m_currentCustomizationCategory = FirstSubcontroller;
                }

                return m_currentCustomizationCategory;
            }
            set
            {
                m_currentCustomizationCategory = value;
            }
        }

        public bool MoveNext()
        {
            ISubcontroller nextController;
            bool hasNext = GetCurrentSubcontroller().TryGetNext(out nextController);

            if (hasNext)
            {
                MoveTo(nextController);
            }

            return hasNext;
        }

        public bool HasNext()
        {
            ISubcontroller nextController;
            return GetCurrentSubcontroller().TryGetNext(out nextController);
        }

        /// <summary>
        /// Because links go only forward, the predecessor is found by scanning from
        /// FirstSubcontroller. For chain A→B→C with C current, the loop tests A's next (B), then
        /// B's next (C), and moves to B.
        /// </summary>
        public bool MovePrevious()
        {
            if (!HasPrevious())
            {
                return false;
            }

            ISubcontroller currentController = FirstSubcontroller;
            while (currentController != null)
            {
                ISubcontroller nextController;
                currentController.TryGetNext(out nextController);

                bool next = nextController.Equals(m_currentSubcontroller);
                if (next)
                {
                    MoveTo(currentController);
                    return true;
                }

                currentController = nextController;
            }

            return false;
        }

        public bool HasPrevious()
        {
            return !GetCurrentSubcontroller().Equals(FirstSubcontroller);
        }

        public ISubcontroller GetCurrentSubcontroller()
        {
            return m_currentSubcontroller;
        }

        /// <summary>
        /// A do-while walks the chain so the head is tested first, stopping on a match or when
        /// TryGetNext reports no further node. Returns false when the target is not in the chain or
        /// is already current, leaving visibility untouched.
        /// </summary>
        public bool MoveTo(ISubcontroller newController)
        {
            bool contained = false;

            ISubcontroller searchController = FirstSubcontroller;
            do
            {
                if (searchController.Equals(newController))
                {
                    contained = true;
                }
            }
            while (contained == false && searchController.TryGetNext(out searchController));

            // Hide must run before the field changes, since afterwards m_currentSubcontroller
            // refers to the new subcontroller.
            if (contained && !m_currentSubcontroller.Equals(newController))
            {
                m_currentSubcontroller.Hide();
                m_currentSubcontroller = newController;

                m_currentSubcontroller.Show();
                Owner.SignalCustomizationCategoryChanged(UICharacterCreationCustomizationCategory.CustomizationCategory.None);
                return true;
            }

            return false;
        }
    }
}
