/*
 * Empty property attribute used as a marker on serialized fields; it carries no data.
 */
using UnityEngine;

namespace FENRIREX
{
    public class ReadOnlyAttribute : PropertyAttribute
    {
    }
}
