/*
 * Drives a networked player body. The owning client turns the body and camera from the mouse and
 * jumps in Update, and walks in FixedUpdate. Other clients ease the body toward the position and
 * rotation received through Photon serialization. AllowInput, set each frame by PlayerUI, stops
 * only walking; looking and jumping still run.
 */
using Photon;
using UnityEngine;

namespace Survival.Player
{
    public class PlayerMovement : Photon.MonoBehaviour
    {
        private Rigidbody PlayerRigidbody;

        public Camera MainCamera;

        private Vector3 NetworkPosition;
        private Quaternion NetworkRotation;

        private readonly float JumpForce = 3f;
        private readonly float CameraRotationLimit = 65f;
        private readonly float MouseSensitivity = 1f;
        private readonly float WalkSpeed = 2f; 
        private readonly float SprintMultiplier = 1.5f;

        /// <summary>
        /// Walking speed is 2 units per second; holding Sprint multiplies it to 3.
        /// </summary>
        private float MaxSpeed {
            get { return WalkSpeed * (!Input.GetButton("Sprint") ? 1 : SprintMultiplier); }
        }

        private float yaw = 0.0f;
        private float pitch = 0.0f;

        [HideInInspector]
        public bool AllowInput = true;
        private readonly float SmoothSpeed = 8f;

        // Use this for initialization
        void Start()
        {
            if(!photonView.isMine)
            {
                return;
            }

            // Only the owner caches the rigidbody and turns on its camera; remote copies never
            // reach the code that uses them.
            this.PlayerRigidbody = GetComponent<Rigidbody>();

            MainCamera.gameObject.SetActive(true);

            AllowInput = true;
        }

        // Update is called once per frame
        void Update()
        {
            if(!photonView.isMine)
            {
                SmoothNetworkMovement();
                return;
            }

            PlayerCameraRotation();
        }

        void FixedUpdate()
        {
            // Ignore if it isn't the local player of this character
            if(!photonView.isMine)
            {
                return;
            }

            if (!AllowInput)
                return;
                
            GlobalMovement();
        }

        void GlobalMovement()
        {
            // Horizontal and Vertical movement
            if(Input.GetAxis("Horizontal") != 0 || Input.GetAxis("Vertical") != 0)
            {
                // Moves in local space, so forward follows yaw. Inside FixedUpdate, Time.deltaTime
                // is the fixed step: full forward while sprinting with a 0.02 s step moves 1 ×
                // 0.02 × 3 = 0.06 units.
                transform.Translate(new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical")) * Time.deltaTime * MaxSpeed);
            }
        }

        void SmoothNetworkMovement()
        {
            // Each frame closes the fraction Time.deltaTime × 8 of the remaining gap, about 0.13
            // at 60 fps, so remote bodies trail the received pose smoothly.
            transform.position = Vector3.Lerp(transform.position, this.NetworkPosition, Time.deltaTime * SmoothSpeed);
            transform.rotation = Quaternion.Lerp(transform.rotation, this.NetworkRotation, Time.deltaTime * SmoothSpeed);
        }

        void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            // Values are read back in the order they are written, position then rotation; changing
            // one side alone breaks the casts.
            if (stream.isWriting)
            {
                stream.SendNext(transform.position);
                stream.SendNext(transform.rotation);
            }
            else
            {
                this.NetworkPosition = (Vector3)stream.ReceiveNext();
                this.NetworkRotation = (Quaternion)stream.ReceiveNext();
            }
        }

        public bool IsGrounded()
        {
            RaycastHit hit;

            // Casts 0.45 units down from the centre of the first child collider's bounds; any
            // collider hit within that distance counts as ground.
            if (Physics.Raycast(GetComponentInChildren<Collider>().bounds.center, -Vector3.up, out hit, 0.45f))
                return true;
            else
                return false;
        }

        private void PlayerCameraRotation()
        {
            // Let player control the yaw rotation
            yaw += MouseSensitivity * Input.GetAxis("Mouse X");

            // Invert pitch so that player has an inverted rotation
            pitch -= MouseSensitivity * Input.GetAxis("Mouse Y");

            // Makes sure that player doesn't rotate camera past a certain point
            pitch = Mathf.Clamp(pitch, -CameraRotationLimit, CameraRotationLimit);

            // Yaw turns the whole body, while pitch, clamped to ±65 degrees, turns only the
            // camera.
            transform.eulerAngles = new Vector3(0, yaw, 0);
            MainCamera.transform.eulerAngles = new Vector3(pitch, yaw, 0);

            // Add force to rigidbody, in order to jump with player
            if(Input.GetButtonDown("Jump") && IsGrounded())
            {
                PlayerRigidbody.AddForce(Vector3.up * JumpForce, ForceMode.Impulse);
            }
        }
    }
}
