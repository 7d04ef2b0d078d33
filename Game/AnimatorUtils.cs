using UnityEngine;

/// <summary>
/// This class is created as a utility to hold hash'es and other common constant values.
/// </summary>
public class AnimatorUtils
{
    /// <summary>
    /// Caching the jump trigger variable's hash value 
    /// <remarks>
    /// Caching frequently referenced variables will yield performance gains.
    /// This is because using a simple Animator.Set*() is using a string to reference the parameter
    /// and then it is doing a lookup with the help of a hash function. Hence it is better to
    /// get the reference to the hash once and then use it in the constructor.
    /// </remarks>
    /// </summary>
    /// <example>
    /// public class ExampleClass : MonoBehaviour {
    ///        void Update()
    ///        {
    ///            Animator.SetTrigger(AnimatorUtils.JumpTriggerHash);
    ///            otherAnimator.SetTrigger(AnimatorUtils.JumpTriggerHash);
    ///        }
    ///    }
    /// </example>
    public static readonly int JumpTriggerHash = Animator.StringToHash("JumpTrigger");

    /// <summary>
    /// Returns the log of the current calling stack in System.Diagnostics.StackTrace type
    /// <returns> System.Diagnostics.StackTrace </returns>
    ///  <example>
    ///  public class ExampleClass : MonoBehaviour 
    ///  {
    ///        void Awake()
    ///        {
    ///           Debug.Log(AnimatorUtils.CurrentStackDefaultLog());
    ///        }
    ///    }
    /// </example>
    /// </summary>
    public static string CurrentStackDefaultLog()
    {
        // true includes file names and line numbers when debug symbols exist.
        return new System.Diagnostics.StackTrace(true).ToString();
    }
}
