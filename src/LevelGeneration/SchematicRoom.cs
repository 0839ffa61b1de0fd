/*
 * Holds the abstract layout of one room before Unity objects exist: its corner, its sizes in
 * multiples of blockSize, its doors, its gaps and four neighbor slots. Generate resets the room
 * and randomizes its size. CollidesWith and Move let rooms be placed without overlap.
 * GetPossibleCardinal and GetRandomPossibleDoorPosition pick a free side and a door on it, storing
 * room-relative x and y with the cardinal in z.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LevelGeneration
{
    public class SchematicRoom
    {
        public static readonly int blockSize = 2;
        public Vector2 position;
        public int width, height, depth;
        public int availableDoors = 4;
        public Vector3? entryPosition;
        public List<Vector3> doorPositions;
        public SchematicRoom root;
        public List<Vector3> gaps;

        public RoomType roomType;
        public EnvironmentType environmentType;
        public SchematicRoom[] neighbors;

        public Room room;
        public PredefinedRoom pdr;

        public void Generate(int minWidth, int maxWidth, int minHeight, int maxHeight)
        {
            this.gaps = new List<Vector3>();
            neighbors = new SchematicRoom[4];
            this.depth = 0;
            position = Vector2.zero;
            // Example: minWidth 6 and maxWidth 11 give Random.Range(3, 6), so 3 to 5 blocks and a
            // width of 6, 8 or 10.
            width = UnityEngine.Random.Range(minWidth / blockSize, maxWidth / blockSize + 1) * blockSize;
            height = UnityEngine.Random.Range(minHeight / blockSize, maxHeight / blockSize + 1) * blockSize;
            doorPositions = new List<Vector3>();
        }

        public bool CollidesWith(SchematicRoom room)
        {
            // Open-interval rectangle test: rooms that only share an edge, such as one at x 0 with
            // width 10 and one at x 10, do not collide.
            return !(room.position.x >= this.position.x + this.width ||
                     room.position.y >= this.position.y + this.height ||
                     room.position.x + room.width <= this.position.x ||
                     room.position.y + room.height <= this.position.y);
        }

        public void Move(Vector2 to)
        {
            this.position += to;
        }

        /// <summary>
        /// Retrieves the possible door position for the given cardinal
        /// </summary>
        /// <param name="cardinal"></param>
        /// <returns></returns>
        public Vector3 GetRandomPossibleDoorPosition(CardinalType cardinal)
        {
            // Results land on odd values matching Room's border loop. For width 10,
            // Random.Range(2, 4) yields 2 or 3, so x is 5 or 7. Any other cardinal returns zero.
            switch (cardinal)
            {
                case CardinalType.South:
                    return new Vector3(UnityEngine.Random.Range(blockSize, ((width - blockSize) / blockSize))*blockSize+1, 0, (int)cardinal);
                case CardinalType.North:
                    return new Vector3(UnityEngine.Random.Range(blockSize, ((width - blockSize) / blockSize))*blockSize+1, height, (int)cardinal);
                case CardinalType.West:
                    return new Vector3(0, UnityEngine.Random.Range(blockSize, ((height - blockSize) / blockSize))*blockSize+1, (int)cardinal);
                case CardinalType.East:
                    return new Vector3(width, UnityEngine.Random.Range(blockSize, ((height - blockSize) / blockSize))*blockSize+1, (int)cardinal);
            }

            return Vector3.zero;
        }

        /// <summary>
        /// Retrieves a possible cardinal for new rooms
        /// </summary>
        /// <returns></returns>
        public CardinalType GetPossibleCardinal()
        {
            // availableDoors is only read here; the loop redraws sides 1 to 4 until one has no
            // neighbor.
            if (availableDoors == 0)
            {
                return CardinalType.None;
            }

            CardinalType cardinal = (CardinalType) UnityEngine.Random.Range(1, 5);

            while (IsTaken(cardinal))
            {
                cardinal = (CardinalType) UnityEngine.Random.Range(1, 5);
            }

            return cardinal;
        }

        private bool IsTaken(CardinalType cardinal)
        {
            // Slots are indexed by cardinal minus one, so sides 1 to 4 map to slots 0 to 3.
            return !(null == this.neighbors[((int) cardinal) - 1]);
        }

        public void DisplayData()
        {
            Debug.Log("Position: " + this.position.x + "," + this.position.y + " - Size: " + this.width + "," + this.height);
            this.doorPositions.ForEach(position => { Debug.Log(position);});
            Debug.Log("Enviroment: " + environmentType);
            Debug.Log("Room: " + roomType);
            Debug.Log("Depth:" + depth);
        }
    }
}
