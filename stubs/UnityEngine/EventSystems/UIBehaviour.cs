// Stand-in for UnityEngine.EventSystems.UIBehaviour (engine not present): base of the UI components.
namespace UnityEngine.EventSystems
{
    /// <summary>Base class of the UI components.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        /// <summary>True when the component is enabled and its object active in the hierarchy.</summary>
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }
}
