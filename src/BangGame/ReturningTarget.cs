/*
 * Once it has waited, a returning target moves back to its start position at Speed.
 */
using System.Collections; 
using UnityEngine;

namespace BangGame
{
    public class ReturningTarget : Target
    {
        protected override IEnumerator Final()
        {
            yield return Move(startPosition, Speed);
        }
    }
}
