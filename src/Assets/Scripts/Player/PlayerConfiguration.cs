namespace Survival.Player
{
    using System.Collections.Generic;
    using UnityEngine;

    public class PlayerConfiguration : MonoBehaviour
    {
        /// <summary>
        /// Re-reads and re-parses config.cfg on every access.
        /// </summary>
        List<Config> Configuration {
            get { return LoadConfig.ParseConfigurations(LoadConfig.ParseFile("config.cfg")); }
        }

        /// <summary>
        /// Loop the entire list of config files, and set the variables on the player.
        /// </summary>
        public void SetConfigProperties()
        {
            foreach (Config config in Configuration)
            {
                SetConfig(config.varName, config.value);
            }
        }

        /// <summary>
        /// Set configuration parameters to a specific variable in the player.
        /// </summary>
        /// <param name="_varName">Variable name</param>
        /// <param name="_value">Value of the variable</param>
        private void SetConfig(string _varName, string _value)
        {
            // Unknown names fall through to default and are ignored.
            switch (_varName)
            {
                case "FieldOfView":
                    {
                        // int.Parse throws FormatException on a non-integer value, which ends the
                        // loop in SetConfigProperties early.
                        GetComponent<PlayerMovement>().MainCamera.fieldOfView = int.Parse(_value);
                        break;
                    }

                case "Sensitivity":
                    {
                        break;
                    }

                case "LockFrameRate":
                    {
                        // Global setting that affects the whole application, not only this player.
                        Application.targetFrameRate = int.Parse(_value);
                        break;
                    }

                default:
                    break;
            }
        }
    }

}
