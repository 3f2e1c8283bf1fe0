/*
 * A clickable vehicle part that keeps its own health, mount and checked status and reports it as
 * VehiclePartInfo. Mounting and unmounting flip the status, toggle the collider and defer the
 * visual work to VehiclePartBehaviour. Highlighting swaps every material's shader and later
 * restores the originals captured in Awake. Two parts are equal when their DefaultName matches,
 * which VehiclePartGroup relies on to pair parts across groups.
 */
using System;
using System.Linq;
using Common.Managers;
using UnityEngine;
namespace VehicleAssembly
{
    /// <summary>
    /// Awake reads the MeshRenderer's shaders and every mount path calls the behaviour, so both
    /// components must exist.
    /// </summary>
    [RequireComponent(typeof(MeshRenderer))]
    [RequireComponent(typeof(VehiclePartBehaviour))]
    public class VehiclePart : MonoBehaviour
    {
        #region Nested Types
        public delegate void EventOnPartClicked(VehiclePart vehiclePart);
        #endregion
        #region Events
        /// <summary>
        /// Raised by Select; VehiclePartGroup subscribes to it while enabled.
        /// </summary>
        public event EventOnPartClicked OnPartClicked;
        #endregion
        #region Constants
        private const string highlightShaderName = "_X/Diffuse + Color Highlight";
        private const string highlightShaderParameter = "_HighlightColor";
        #endregion
        #region Accessors
        public string DefaultName
        {
            get
            {
                // Only an override exactly equal to the empty string falls back to the data
                // asset's name.
                if (overrideDefaultName == string.Empty)
                    return vehiclePartData.DefaultName;
                else
                    return overrideDefaultName;
            }
        }
        public string PartName
        {
            get
            {
                // With an override, the translation key is built from it, e.g. "Front Bumper"
                // becomes "front.bumper", and the override is the fallback text.
                if (overrideDefaultName == string.Empty)
                    return vehiclePartData.PartName;
                else
                    return Common.Managers.Manager.Get<TranslationsManager>().GetText(DefaultName.ToLower().Replace(" ", "."), DefaultName);
            }
        }
        private VehiclePartBehaviour Behaviour
        {
            get
            {
                return GetComponent<VehiclePartBehaviour>();
            }
        }
        #endregion
        #region Fields
        [SerializeField] private VehiclePartData vehiclePartData = null;

        [SerializeField] private string overrideDefaultName = null;

        [SerializeField] private VehiclePart[] dependencies = null;

        /// <summary>
        /// A reference shared with every VehiclePartInfo made from this part, so later health or
        /// mount changes show through them.
        /// </summary>
        private VehiclePartStatus status = new VehiclePartStatus();

        private MeshRenderer meshRenderer;
        private Shader[] defaultShaders = null;
        private Shader highlightShader = null;
        #endregion
        #region Overriden Methods
        /// <summary>
        /// Equality and hash both use DefaultName, so parts with the same name count as equal and
        /// hash alike.
        /// </summary>
        public override bool Equals(object other)
        {
            if (other == null || GetType() != other.GetType()) return false;
            return DefaultName == (other as VehiclePart).DefaultName;
        }

        public override int GetHashCode()
        {
            return DefaultName.GetHashCode();
        }
        #endregion
        #region Methods Public
        /// <summary>
        /// Blocked while any dependency is still mounted; no dependencies means ready.
        /// </summary>
        public bool IsReadyToUnmount()
        {
            if (dependencies == null || dependencies.Length == 0) return true;
            foreach (var dependency in dependencies)
            {
                if (dependency.status.isMounted) return false;
            }
            return true;
        }
        /// <summary>
        /// Returns the first dependency still mounted, or null when none is;
        /// GetSelectedPartDependency uses it to name what must come off first.
        /// </summary>
        public VehiclePart GetFirstDependency()
        {
            if (dependencies == null || dependencies.Length == 0) return null;
            foreach (var dependency in dependencies)
            {
                if (dependency.status.isMounted) return dependency;
            }
            return null;
        }
        // 100% is the part in perfect condition, 0% is the part broken
        public void DestroyPart(int destroyThreshold)
        {
            // Random.Range with ints excludes the max, so with 50 the health is 0 to 48.
            status.healthPercentage = UnityEngine.Random.Range(0, destroyThreshold - 1);
        }
        // 100% is the part in perfect condition, 0% is the part broken
        public void DamagePart(int damageThreshold, int destroyThreshold)
        {
            // With DamagePart(80, 50) the health is 50 to 78, which IsDamaged(80, 50) accepts.
            status.healthPercentage = UnityEngine.Random.Range(destroyThreshold, damageThreshold - 1);
        }

        public bool IsPartMounted { get { return status.isMounted; } }
        
        public void Unmount()
        {
            status.isMounted = false;
            OnUnmount();
        }
        public void Mount()
        {
            status.isMounted = true;
            OnMount();
        }
        /// <summary>
        /// Hiding changes only renderers and collider; the mount status is left as it is.
        /// </summary>
        public void Hide()
        {
            GetComponentsInChildren<MeshRenderer>().ToList().ForEach(p => p.enabled = false);
            GetComponent<Collider>().enabled = false;
        }
        public void Show()
        {
            GetComponentsInChildren<MeshRenderer>().ToList().ForEach(p => p.enabled = true);
            GetComponent<Collider>().enabled = true;
        }
        /// <summary>
        /// The collider is turned off so an unmounted part cannot be clicked.
        /// </summary>
        private void OnUnmount()
        {
            GetComponent<Collider>().enabled = false;
            Behaviour.Unmount(gameObject);
        }
        private void OnMount()
        {
            GetComponent<Collider>().enabled = true;
            Behaviour.Mount(gameObject);
        }

        public void DisableHighlight()
        {
            for (var i = 0; i < meshRenderer.sharedMaterials.Length; i++)
            {
                meshRenderer.sharedMaterials[i].shader = defaultShaders[i];
            }
        }
        /// <summary>
        /// Each material gets the highlight shader and the given colour in the shader's highlight
        /// property.
        /// </summary>
        public void EnableHighlight(Color color)
        {
            for (var i = 0; i < meshRenderer.sharedMaterials.Length; i++)
            {
                meshRenderer.materials[i].shader = highlightShader;
                meshRenderer.materials[i].SetColor(highlightShaderParameter, color);
            }
        }
        
        /// <summary>
        /// Bundles the live status, data asset, GameObject, display name and the behaviour's action
        /// name.
        /// </summary>
        public VehiclePartInfo GetVehiclePartInfo()
        {
            return new VehiclePartInfo(status, vehiclePartData, gameObject, PartName, Behaviour.ActionName());
        }

        /// <summary>
        /// Raises OnPartClicked before building the info, so the group updates its selection and
        /// highlight first.
        /// </summary>
        public VehiclePartInfo Select()
        {
            OnPartClicked(this);
            return new VehiclePartInfo(status, vehiclePartData, gameObject, PartName, Behaviour.ActionName());
        }
        #endregion
        #region Methods Private
        private void Awake()
        {
            meshRenderer = GetComponent<MeshRenderer>();
            // The shaders are captured before any highlight so DisableHighlight can restore each.
            defaultShaders = meshRenderer.materials.Select(m => m.shader).ToArray();
            highlightShader = Shader.Find(highlightShaderName);

            var collider = GetComponent<Collider>();
            // A part with no collider gets a convex mesh collider so it can be clicked and toggled
            // like the rest.
            if (!collider)
            {
                GenerateColliderFromMesh();
            }
            status = new VehiclePartStatus();
        }

        private void GenerateColliderFromMesh()
        {
            var collider = gameObject.AddComponent<MeshCollider>();
            collider.convex = true;
        }

        private void Start()
        {

        }
        #endregion
        #region Methods Public
        /// <summary>
        /// Repair sets full health but leaves mount and checked flags as they are.
        /// </summary>
        public void Repair()
        {
            status.healthPercentage = 100f;
        }

        public void CheckStatus()
        {
            status.isChecked = true;
        }

        public bool IsUnlocked { get { return vehiclePartData.IsUnlocked; } }
        #endregion
    }
}
