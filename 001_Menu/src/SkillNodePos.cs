/*
 * Marker holding the skill id whose node widget goes here.
 */
using UnityEngine;

public class SkillNodePos : MonoBehaviour
{
    public string SkillId;
}
