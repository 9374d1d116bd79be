/*
 * Defines the eight rail directions in 45-degree steps and maps each one to road piece prefabs.
 * Turns step one direction either way around the circle. Each direction owns three consecutive
 * prefab slots: the slot before, the main slot and the slot after, read by the left, plain and
 * right getters.
 */
using game;
using System.Collections.Generic;
using UnityEngine;

namespace Interactable
{
    public class RailroadBuilder : MonoBehaviour
    {
        public enum Direction { E_LEFT = 0, E_LEFT_UP = 1, E_UP = 2, E_RIGHT_UP = 3, E_RIGHT = 4, E_RIGHT_DOWN = 5, E_DOWN = 6, E_LEFT_DOWN = 7 }

        [SerializeField] public Direction StartDirection;

        [SerializeField] List<Transform> RoadPiecePrefabs = new List<Transform>();

        [SerializeField] public float coefX = 1.0f;

        public static float GetAngle(Direction d)
        {
            // E.g. E_UP, value 2, gives 90.
            return ((int)d) * 45;
        }

        public static bool IsVertical(Direction d)
        {
            return d == Direction.E_UP || d == Direction.E_DOWN;
        }

        public static bool IsHorizontal(Direction d)
        {
            return d == Direction.E_LEFT || d == Direction.E_RIGHT;
        }

        public static Direction GetLeftTurn(Direction d)
        {
            // Adding 7 and wrapping is one step back, so E_LEFT gives E_LEFT_DOWN.
            Direction result = (Direction)((int)d + 7);
            if ((int)result > 7)
                result = (Direction)((int)result - 8);
            return result;
        }

        public static Direction GetRightTurn(Direction d)
        {
            // E_LEFT_DOWN wraps round to E_LEFT.
            Direction result = (Direction)((int)d + 1);
            if ((int)result > 7)
                result = (Direction)((int)result - 8);
            return result;
        }

        public Transform GetPrefabPieceToLeft(Direction d)
        {
            return RoadPiecePrefabs[DirectionToRoadPieceIndex(d) - 1];
        }

        public Transform GetPrefabPieceToRight(Direction d)
        {
            return RoadPiecePrefabs[DirectionToRoadPieceIndex(d) + 1];
        }

        public Transform GetPrefabPiece(Direction d)
        {
            return RoadPiecePrefabs[DirectionToRoadPieceIndex(d)];
        }

        int DirectionToRoadPieceIndex(Direction d)
        {
            // Three slots per direction: E_LEFT uses 0 to 2 and E_LEFT_DOWN uses 21 to 23. The
            // list therefore needs 24 entries for every direction to work.
            return ((int)d) * 3 + 1;
        }

    }

}
