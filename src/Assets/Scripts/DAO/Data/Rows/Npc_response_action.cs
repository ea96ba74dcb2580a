/*
 * Declares a row type with no columns of its own beyond what Row provides.
 */
namespace DAO
{
    public class Npc_response_action : Row
    {
    }
}
