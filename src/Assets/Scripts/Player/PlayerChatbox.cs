/*
 * Watches for Return each frame and either sends the typed chat line or focuses an empty chat box.
 * Lines go out as UTF-8 bytes through a Photon RPC to every client. On receipt, each client spawns
 * a text row under the chat panel.
 */
using Survival.Management;
using Photon;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

namespace Survival.Player
{
    public class PlayerChatbox : Photon.MonoBehaviour
    {
        private void Start()
        {
            UIManager.Instance.SetChatBox(false);
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Return))
            {
                // Non-empty text is sent with the sender's name in front, e.g. name P1 and text hi
                // give "[P1]: hi".
                if (UIManager.Instance.GetChatBox().text != "")
                {
                    Message temp = new Message();
                    temp.text = "[" + GetComponent<PlayerBase>().DisplayName + "]: " + UIManager.Instance.GetChatBox().text;
                    temp.messageType = Message.MESSAGETYPE.PLAYER;

                    InvokeMessage(temp);
                }
                else
                {
                    // With the box empty, the first Return opens the chat for typing; Return on a
                    // focused empty box does nothing.
                    if (!UIManager.Instance.GetChatBox().isFocused)
                    {
                        UIManager.Instance.GetChatBox().interactable = true;
                        UIManager.Instance.GetChatBox().ActivateInputField();
                    }    
                }
            }
        }

        public void InvokeMessage(Message message)
        {
            byte[] bytes = Util.StringToBytes(message.text);

            // PhotonTargets.All runs RpcMessage on every client including this one, so the
            // sender's own line appears through the same path.
            StartCoroutine(SendMessage(PhotonTargets.All, bytes));

            UIManager.Instance.GetChatBox().text = "";
            UIManager.Instance.SetChatBox(false);
        }

        private IEnumerator SendMessage(PhotonTargets targets, byte[] bytes)
        {
            yield return new WaitUntil(() => UIManager.Instance != null);
            photonView.RPC("RpcMessage", targets, bytes);
        }

        [PunRPC]
        public void RpcMessage(byte[] bytes, PhotonMessageInfo Info)
        {
            // Only the text travels over the network, so every received line is typed as PLAYER,
            // whatever type the sender built.
            Message message = new Message()
            {
                text = Util.BytesToString(bytes),
                messageType = Message.MESSAGETYPE.PLAYER
            };

            AddChatBox(message);
        }

        private void AddChatBox(Message message)
        {
            GameObject textObject = Instantiate(UIManager.Instance.GetTextObject(), UIManager.Instance.GetChatPanel().transform);
            textObject.GetComponent<TMP_Text>().text = message.text;
        }
    }
}
