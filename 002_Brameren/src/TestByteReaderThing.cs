/*
 * Round-trips an object through ByteArrayWriter. ByteReaderTester waits for DataManager to
 * initialise, then TestByteReaderTest serialises a ByteReaderTest to bytes and reads it back. The
 * test object mixes enums, a game mode built from data, lists and arrays holding nulls, a nested
 * object, strings, bytes and queues. test2, test4, test6 and test8 are left null to cover unset
 * members. Success is only logged; fields are not compared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ByteReaderTest
{
    public PlayerClassIdentifier classIdentifier;

    public MapSpawnObjectType spawnType;

    public HelperIdentifier helperIdentifier;

    public ObstaclesIdentifier obstacleIdentifier;

    public GearIdentifier gearIdentifier;

    public TileDirection tileDirection;

    public ActionResultsIdentifier actionResultsIdentifier;

    public GameModeData gameModeData;

    public List<ByteReaderTestSub> test1;
    public List<ByteReaderTestSub> test2;

    public ByteReaderTestSub[] test3;
    public ByteReaderTestSub[] test4;

    public ByteReaderTestSub test5;
    public ByteReaderTestSub test6;

    public string test7;
    public string test8;

    public byte[] test9;
    public byte test10;

    public Queue<List<int>> test11;

    public Queue<int> test12;

    public ByteReaderTest()
    {
        classIdentifier = PlayerClassIdentifier.Hermit;

        spawnType = MapSpawnObjectType.Obstacle;

        helperIdentifier = HelperIdentifier.Dog;

        obstacleIdentifier = ObstaclesIdentifier.Corpse;

        gearIdentifier = GearIdentifier.FreshCarrot;
    
        tileDirection = TileDirection.UpLeft;

        actionResultsIdentifier = ActionResultsIdentifier.Bees;

        // Building the rules needs DataManager ready, which is why the tester waits for
        // isInitialized first.
        this.gameModeData = GameModeData.CreateDataFromParams(DataManager.MatchRulesModel.CreateMatchRulesFromId(MatchRulesIdentifier.STANDOFF_03), MapIdentifier.Checkerboard);



        // Null entries between set ones check that empty slots in a list survive the round trip;
        // test3 repeats this for an array.
        this.test1 = new List<ByteReaderTestSub>()
        {
            new ByteReaderTestSub(1, 2),
            null,
            new ByteReaderTestSub(3,4),
            null
        };
        this.test3 = new ByteReaderTestSub[4]
        {
            new ByteReaderTestSub(1, 2),
            null,
            new ByteReaderTestSub(3,4),
            null
        };

        this.test5 = new ByteReaderTestSub(5, 6);

        this.test7 = "TestingAString";

        // Includes 0 and 255, so both ends of the byte range are written.
        this.test9 = new byte[] { 1, 23, 222, 134, 3, 123, 55, 36, 255, 0 };

        this.test10 = 50;

        this.test11 = new Queue<List<int>>();

        // A queue of four five-int lists covers a collection nested inside another.
        this.test11.Enqueue(new List<int>() { 1, 634, 347, 332, 473378 });
        this.test11.Enqueue(new List<int>() { 2, 634, 7878, 56856, 87545 });
        this.test11.Enqueue(new List<int>() { 134, 634, 3446, 4575, 231458 });
        this.test11.Enqueue(new List<int>() { 5315, 634, 8768, 3464, 1232314 });

        this.test12 = new Queue<int>();
        this.test12.Enqueue(346);
        this.test12.Enqueue(123);
        this.test12.Enqueue(246);
        this.test12.Enqueue(123515);
        this.test12.Enqueue(6133);
    }

    public static void TestByteReaderTest()
    {
        // The Safe variant writes the bytes. Reading back casts with as, which yields null if the
        // result is not a ByteReaderTest.
        byte[] bytes = ByteArrayWriter.ConvertToByteArray_Safe(new ByteReaderTest());
        ByteReaderTest toTest = ByteArrayWriter.ConvertToObject(bytes) as ByteReaderTest;
        Debug.Log("ByteReaderTest complete: " + toTest.ToString() + "Succesfully parsed");
    }
}

public class ByteReaderTestSub
{
    public int xLoc;
    public int yLoc;

    public ByteReaderTestSub(int xLoc, int yLoc)
    {
        this.xLoc = xLoc;
        this.yLoc = yLoc;
    }
}

public class ByteReaderTester : MonoBehaviour
{
    public IEnumerator Start()
    {
        DataManager.Create();
        while (!DataManager.Instance.isInitialized)
        {
            yield return null;
        }

        ByteReaderTest.TestByteReaderTest();
    }
}
