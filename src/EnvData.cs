/*
 * Publishes the most recently awakened instance and its main light statically.
 */
using UnityEngine;

public class EnvData : MonoBehaviour
{
    public static EnvData CurrentEnvData;

    public Light MainLight;

    private void Awake()
    {
        CurrentEnvData = this;
    }
}
