using UnityEngine;

// This class is supposed to be inherited by classes providing gameplay API in a format of
// an external server or an offline path. Having this allows us to seamlessly switch between
// server and path, as well as mock server requests with dummy responces during testing.
public abstract class AGameplayAPI : MonoBehaviour
{
    public delegate void MoveCallback(MoveResponceStruct responce);

    [System.Serializable]
    public struct MoveResponceStruct
    {
        public bool success;
        public string message;
        public int nextOrder;
    }
    [System.Serializable]
    public struct MoveRequestStruct
    {
        public bool success;
        public string message;
        public int nextOrder;
    }

    /// <summary>
    /// Each subclass provides its own way of sending a move, server or offline.
    /// </summary>
    protected abstract void Move(MoveRequestStruct request, MoveCallback callback);
}
