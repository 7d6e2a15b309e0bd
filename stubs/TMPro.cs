// Stand-in for TextMesh Pro's TMP_Text, not TextMesh Pro itself: a component that holds the text it shows.
namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        /// <summary>
        /// Only stores the string; TextMesh Pro also redraws.
        /// </summary>
        public string text;
    }
}
