/*
 * Runs the part-cleaning minigame. StartState records the part's transform, parent and layer, and
 * places the connector's camera at the garage camera's pose. InitPart then moves the part under a
 * temporary parent, scales it to unit size, switches its shaders to damage overlays and resets its
 * vertex colors. Each frame, UpdateState compares the vertices CleanInput has counted as clean
 * against the vertex total; above 80%, OnFixed fades the material color in, and FinishFixing
 * restores the part and reports success. Leaving by the back button also restores the part,
 * because ReturnToStartPosition undoes what InitPart changed.
 */
using System.Collections.Generic;
using Common.GameUI;
using Common.Managers;
using Common.Managers.States;
using Common.Managers.States.UI;
using Common.Utils;
using Gameplay;
using GameUI;
using Mechanic;
using UnityEngine;

namespace States
{
    /// <summary>
    /// Carries the part to repair and the callback run once it is fixed.
    /// </summary>
    public class FixPartMinigameStateStartParameter : StartParameter
    {
        public GameObject partGameObject;
        public System.Action OnFixedPart;
    }

    public class FixPartMinigameState : GameplayState<FixPartMinigameStateConnector>
    {
        private FixPartMinigameStateStartParameter startParameter;

        /// <summary>
        /// Edge length in pixels of each generated overlay texture.
        /// </summary>
        private const int DAMAGE_TEXTURE_SIZE = 32;
        /// <summary>
        /// Alpha shared by the overlay textures and the initial vertex colors.
        /// </summary>
        private const float INITIAL_ALPHA = 0.5f;
        private const float HIT_DIST = 60f;
        /// <summary>
        /// InitPart scales the part so its largest collider bound equals this size.
        /// </summary>
        private const float TARGET_BOUNDING_BOX_BIGGEST_AXIS_SIZE = 1f;
        /// <summary>
        /// Seconds the fade-in in OnFixed lasts, before a further one-second pause.
        /// </summary>
        private const float CLEAN_WAIT_TIME = 1.75f;

        /// <summary>
        /// Set by OnFixed so the completion coroutine starts only once.
        /// </summary>
        private bool isEnding;

        /// <summary>
        /// Transform, parent and layer from before the minigame, which ReturnToStartPosition puts
        /// back.
        /// </summary>
        private Vector3 startPosition;
        private Vector3 startRotation;
        private Vector3 startScale;
        private Transform startParent;
        private int startLayer;
        /// <summary>
        /// Original shader of each shared material, in material order, so RevertShaders can restore
        /// them by index.
        /// </summary>
        private List<Shader> startShaders = new List<Shader>();

        private Camera partCamera;
        private GameObject partGO;
        private CleanInput playerInput;
        /// <summary>
        /// Denominator of the clean percentage; InitVerticesColors sets it to the mesh's vertex
        /// count.
        /// </summary>
        private int visibleVertices;

        protected override GameUI.TopBarController.TopBarMode topBarMode { get { return GameUI.TopBarController.TopBarMode.BackAndTimer; } }
        /// <summary>
        /// The back button restores the part first, then pops back to the vehicle overview.
        /// </summary>
        protected override GameUI.TopBarController.OnReturnTransition topBarOnReturnTransition { get { return () => { ReturnToStartPosition(); Manager.Get<StateMachineManager>().PopStatesUntil<RepairVehicleOverviewState>(); }; } }
        protected override bool hasBackground { get { return false; } }
        protected override bool hasBackgroundOverlay { get { return false; } }

        public override void StartState(StartParameter parameter)
        {
            base.StartState(parameter);

            // The as-cast gives null for any other parameter type, and partGameObject is read
            // below, so callers must pass this type.
            startParameter = parameter as FixPartMinigameStateStartParameter;

            PlayerInputInfo.inputArea = connector.dragButton;
            isEnding = false;

            partGO = startParameter.partGameObject;

            // Captured before SpawnCamera and InitPart move, scale or re-layer the part.
            startPosition = partGO.transform.position;
            startRotation = partGO.transform.rotation.eulerAngles;
            startScale = partGO.transform.localScale;
            startParent = partGO.transform.parent;
            startLayer = partGO.layer;

            // SpawnCamera must run first, because InitPart aims partCamera at the part.
            SpawnCamera();
            InitPart();
        }


        void InitPart()
        {
            // The temporary parent sits at the part's world position, so zeroing the local
            // position keeps the part where it was while giving it a parent with unit scale.
            var fake = new GameObject("fake");
            fake.transform.position = partGO.transform.position;

            partGO.transform.parent = fake.transform;
            partGO.transform.localPosition = Vector3.zero;
            partGO.transform.localScale = Vector3.one;

            partCamera.transform.LookAt(partGO.transform.position);

            var partCollider = partGO.GetComponent<Collider>();
            if (partCollider)
            {
                // Bounds are measured at unit local scale, so the factor maps the largest axis to
                // the target size: a largest axis of 2.5 units gives a scale of 1 / 2.5 = 0.4.
                var biggestAxis = partCollider.bounds.size.BiggestAxis();
                partGO.transform.localScale *= TARGET_BOUNDING_BOX_BIGGEST_AXIS_SIZE / biggestAxis;
            }

            partGO.transform.localPosition = Vector3.zero;
            // Moves the part and its children to the Render layer.
            partGO.SetLayerRecursively(LayerMask.NameToLayer("Render"));


            var partMeshCollider = partGO.GetOrCreateNew<MeshCollider>();
            partMeshCollider.sharedMesh = partGO.GetComponent<MeshFilter>().sharedMesh;
            partMeshCollider.convex = true;


            // Children are hidden during the minigame and shown again in ReturnToStartPosition.
            for (int i = 0; i < partGO.transform.childCount; i++)
            {
                partGO.transform.GetChild(i).gameObject.SetActive(false);
            }

            InitPartColoringShader();
            InitVerticesColors();

            StateDependentBehaviour.Add(fake, this);


            // The vehicle is hidden here, and ReturnToStartPosition enables it again with
            // EnableAll.
            GlobalData.repairVehicleScene.EnableVehicle(false);
        }

        void InitPartColoringShader()
        {
            var mr = partGO.GetComponent<MeshRenderer>();

            startShaders.Clear();
            // Changes are made to the shared materials, so they stay on those material assets
            // until RevertShaders runs.
            foreach (var mat in mr.sharedMaterials)
            {
                startShaders.Add(mat.shader);
                // Shaders whose name contains CutOff get the cutout variant of the damage shader.
                if (mat.shader.name.Contains("CutOff"))
                {
                    mat.shader = Shader.Find("_X/Diffuse + CutOff + Damage");
                }
                else
                {
                    mat.shader = Shader.Find("_X/Diffuse + Damage");
                }

                // Each material gets a fresh red damage texture and a green fixed texture, both
                // half transparent; RevertShaders destroys them.
                var texDamage = new Texture2D(DAMAGE_TEXTURE_SIZE, DAMAGE_TEXTURE_SIZE);
                texDamage = FillTextureWithColor(texDamage, new Color(1f, 0f, 0f, INITIAL_ALPHA));

                var texFixed = new Texture2D(DAMAGE_TEXTURE_SIZE, DAMAGE_TEXTURE_SIZE);
                texFixed = FillTextureWithColor(texFixed, new Color(0f, 1f, 0f, INITIAL_ALPHA));

                mat.SetTexture("_ColorTex", texDamage);
                mat.SetTexture("_FixedTex", texFixed);

                // The color's alpha starts at 0, and OnFixed raises it to 1.
                var c = mat.GetColor("_Color");
                c.a = 0f;
                mat.SetColor("_Color", c);
            }
        }

        /// <summary>
        /// Sets every pixel, then calls Apply to upload the result, and returns the same texture.
        /// </summary>
        Texture2D FillTextureWithColor(Texture2D texture, Color color)
        {
            for (int x = 0; x < texture.width; x++)
            {
                for (int y = 0; y < texture.height; y++)
                {
                    texture.SetPixel(x, y, color);
                }
            }
            texture.Apply();
            return texture;
        }

        private void InitVerticesColors()
        {
            var mesh = partGO.GetComponent<MeshFilter>().sharedMesh;
            // Every vertex starts black at INITIAL_ALPHA, and all of them count as visible.
            var colors = new Color[mesh.vertices.Length];
            for (int i = 0; i < colors.Length; ++i)
            {
                colors[i] = new Color(0f, 0f, 0f, INITIAL_ALPHA);
            }
            mesh.colors = colors;

            visibleVertices = mesh.vertices.Length;
            Debug.LogWarning("Vertices count: " + mesh.vertices.Length + " visible: " + visibleVertices);
        }

        void SpawnCamera()
        {
            // Starts from the garage camera's position and rotation, so the view picks up where
            // the player was looking.
            partCamera = connector.cam;
            partCamera.nearClipPlane = 0.01f;

            var rot = GlobalData.repairVehicleScene.garageCamera.cameraController.rotation;
            partCamera.transform.position = GlobalData.repairVehicleScene.garageCamera.cameraController.position;
            partCamera.transform.rotation = rot;

            // One input on the camera for every try, so an abandoned try leaves none behind.
            playerInput = connector.cam.gameObject.GetOrCreateNew<CleanInput>();
            playerInput.Init(partGO, partCamera, HIT_DIST);
        }


        public override void UpdateState()
        {
            base.UpdateState();
            float cleanVerticesPercent = CalculateCleanVerticesPercent();

            // Example: with 500 vertices, 401 clean gives 0.802 and starts the end sequence;
            // isEnding stops later frames from starting it again.
            if (!isEnding && cleanVerticesPercent > 0.8f)
            {
                StartCoroutine(OnFixed());
            }
        }

        private float CalculateCleanVerticesPercent()
        {
            // Fraction of the vertex total that CleanInput has marked clean.
            return ((float)playerInput.cleanVerticesIndices.Count) / visibleVertices;
        }

        System.Collections.IEnumerator OnFixed()
        {
            float waitTime = CLEAN_WAIT_TIME;
            isEnding = true;

            var mr = partGO.GetComponent<MeshRenderer>();

            // Progress runs from 0 to 1 over CLEAN_WAIT_TIME: after 0.875 s of 1.75 s it is 0.5,
            // and that value is fed to an in-cubic ease that sets the color's alpha.
            while (waitTime > 0)
            {
                for (int i = 0; i < mr.sharedMaterials.Length; ++i)
                {
                    var c = mr.sharedMaterials[i].GetColor("_Color");
                    c.a = Easing.Ease(Common.Utils.EaseType.InCubic, 0f, 1f, (CLEAN_WAIT_TIME - waitTime) / (CLEAN_WAIT_TIME));
                    mr.sharedMaterials[i].SetColor("_Color", c);
                }


                waitTime -= Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            // Holds for one second after the fade, before the part is restored.
            yield return new WaitForSeconds(1f);

            FinishFixing();
        }

        void FinishFixing()
        {
            // The part is back in its original place before OnFixedPart runs.
            ReturnToStartPosition();
            startParameter.OnFixedPart();

            // The success popup has only the right OK button, which pops back to the vehicle
            // overview.
            Manager.Get<StateMachineManager>().PushState<GenericPopupState>(new GenericPopupStateStartParameter()
            {
                configureRightButton = (b, t) =>
                {
                    t.translationKey = "ok";
                    t.defaultText = "OK";
                    t.transformation = TranslateText.TransformationMode.FIRST_LETTER_UPPER;
                    b.onClick.AddListener(() => Manager.Get<StateMachineManager>().PopStatesUntil<RepairVehicleOverviewState>());
                },
                configureLeftButton = (b, t) =>
                {
                    b.gameObject.SetActive(false);
                },
                configureMessage = (t) =>
                {
                    t.translationKey = "replace.part.fixed";
                    t.defaultText = "Part fixed!";
                    t.transformation = TranslateText.TransformationMode.FIRST_LETTER_UPPER;
                },
            });
        }

        void ReturnToStartPosition()
        {
            RevertShaders();

            // The parent is restored before the world position and rotation, so those values land
            // in the original space; the local scale is then set under that parent.
            partGO.transform.parent = startParent;
            partGO.transform.position = startPosition;
            partGO.transform.rotation = Quaternion.Euler(startRotation);
            partGO.transform.localScale = startScale;

            partGO.GetComponent<MeshCollider>().convex = true;
            partGO.SetLayerRecursively(startLayer);


            GlobalData.repairVehicleScene.EnableAll(true);


            for (int i = 0; i < partGO.transform.childCount; i++)
            {
                partGO.transform.GetChild(i).gameObject.SetActive(true);
            }
        }

        void RevertShaders()
        {
            var mr = partGO.GetComponent<MeshRenderer>();
            for (int i = 0; i < mr.sharedMaterials.Length; ++i)
            {
                // startShaders is indexed by material position, as filled in by
                // InitPartColoringShader.
                mr.sharedMaterials[i].shader = startShaders[i];
                // The overlay textures made for this try are released with it.
                Destroy(mr.sharedMaterials[i].GetTexture("_ColorTex"));
                Destroy(mr.sharedMaterials[i].GetTexture("_FixedTex"));
            }
        }
    }
}
