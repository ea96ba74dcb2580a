/*
 * Holds skill, improvement and render point amounts for an editor effect.
 */
namespace DAO
{
    public class Video_editor_effects : Row
    {
        public long Skill;
        public long Improvement;
        public long Render_points;
    }
}
