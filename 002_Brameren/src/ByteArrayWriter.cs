/*
 * Turns registered save-data objects into byte arrays and back by reflecting over their public
 * instance fields. A static constructor gives each registered type a one-byte ID, and that ID is
 * written in front of every object so a reader can rebuild the concrete type, even when it is
 * stored in a base-typed field. Writing makes two passes over the same object graph:
 * GetConversionByteArraySize measures the exact length, then a write pass fills an array of that
 * length. The shared bool counter is reset before each pass. ConvertToObject walks the bytes in
 * the same field order, which QuickSort fixes by metadata token.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Assets.Scripts.Utils.ByteArrayConversion;
using UnityEngine;

#endregion

/// <summary>
/// Everything here is static, including both registries, the field cache and boolCount, so all
/// conversions share one state. Each public entry point resets the bool part of that state before
/// it converts anything.
/// </summary>
public class ByteArrayWriter {
    /// <summary>
    /// The order of registration is the wire format. Each InsertType call takes the next ID, and
    /// saved data stores that byte. Moving, removing or inserting a line shifts every later ID, so
    /// older data would load as the wrong types.
    /// </summary>
    static ByteArrayWriter() {
        saveableTypes = new Dictionary<Type, byte>();
        loadableTypes = new Dictionary<byte, Type>();
        // Kept parallel to the ID sequence. InsertType appends one null slot per type, so slot N
        // belongs to ID N, and GetFieldInfos(byte) fills it on first use.
        cachedFieldInfos = new List<FieldInfo[]>();

        // IDs start at zero. Besides the wrap-around, an ID that reached 254 or 255 would equal
        // undefinedByteBalue or nullByteValue, and ReadFromByteArray tests for those markers
        // before it looks up a type.
        byte ID = 0;

        //If you add a new type that can be serialized it should go here

        // Network
        InsertType<BoardHistorySaveData>(ID++);
        InsertType<MultiplayerCollectionData>(ID++);
        InsertType<MultiplayerStaticData>(ID++);
        InsertType<MultiplayerPlayerData>(ID++);
        InsertType<LobbyMultiplayerPlayerData>(ID++);
        InsertType<SendMultiplayerPlayerDataContainer>(ID++);
        InsertType<SendLobbyPlayerDataContainer>(ID++);


        //SaveableClasses
        InsertType<ClassData>(ID++);

        //SaveableManagers
        InsertType<MatchResolveData>(ID++);
        InsertType<TurnSaveData>(ID++);
        InsertType<GameSaveData>(ID++);

        //SaveableObjects
        InsertType<MatchRules>(ID++);
        InsertType<GameModeData>(ID++);
        InsertType<MapDataSaveData>(ID++);
        InsertType<SyncActionsData>(ID++);

        // Score Boards
        InsertType<BaseScoreEntry>(ID++);
        InsertType<BaseScoreBoardSaveData>(ID++);
        InsertType<DeathMatchScoreEntry>(ID++);
        InsertType<DeathMatchPlayerRoundScore>(ID++);
        InsertType<DeathMatchPlayerRoundScoreSaveData>(ID++);
        InsertType<DeathMatchScoreBoardSaveData>(ID++);

        //SaveableActions
        InsertType<SaveableBanditShootAct>(ID++);
        InsertType<SaveableBanditShootAct_AlwaysMiss>(ID++);
        InsertType<SaveableBomberMoveAct>(ID++);
        InsertType<SaveableBowieKnifeAct>(ID++);
        InsertType<SaveableCheckForTrapsAct>(ID++);
        InsertType<SaveableCigarThrowAct>(ID++);
        InsertType<SaveableComebackAct>(ID++);
        InsertType<SaveableDemolitionistReloadAct>(ID++);
        InsertType<SaveableDemolitionistThrowAct>(ID++);
        InsertType<SaveableDesperadoShootAct>(ID++);
        InsertType<SaveableDisconnectAct>(ID++);
        InsertType<SaveableEnergyBurstAct>(ID++);
        InsertType<SaveableExplosiveShotsAct>(ID++);
        InsertType<SaveableForfeitAct>(ID++);
        InsertType<SaveableGearAct>(ID++);
        InsertType<SaveableHermitShootAct>(ID++);
        InsertType<SaveableMacheteAttackAct>(ID++);
        InsertType<SaveableMarauderShootAct>(ID++);
        InsertType<SaveableMarauderShootAct_AlwaysMiss>(ID++);
        InsertType<SaveableMoveAct>(ID++);
        InsertType<SaveableOutlawShootAct>(ID++);
        InsertType<SaveableOutlawShootAct_AlwaysMiss>(ID++);
        InsertType<SaveablePugilistPunchAct>(ID++);
        InsertType<SaveablePugilistPunchAct_AlwaysMiss>(ID++);
        InsertType<SaveablePunishAct>(ID++);
        InsertType<SaveableReconnectAct>(ID++);
        InsertType<SaveableReloadAct>(ID++);
        InsertType<SaveableRicochetAct>(ID++);
        InsertType<SaveableSabotageAct>(ID++);
        InsertType<SaveableShortFuseAct>(ID++);
        InsertType<SaveableSixShooterAct>(ID++);
        InsertType<SaveableSlugShotAct>(ID++);
        InsertType<SaveableSmokingGunsAct>(ID++);
        InsertType<SaveableSniperShootAct>(ID++);
        InsertType<SaveableSniperShootAct_AlwaysMiss>(ID++);
        InsertType<SaveableSurvivalistShootAct>(ID++);
        InsertType<SaveableSurvivalistShootAct_AlwaysMiss>(ID++);
        InsertType<SaveableThiefWeaponAct>(ID++);
        InsertType<SaveableTrapperMoveAct>(ID++);
        InsertType<SaveableTriggerHappyAct>(ID++);
        InsertType<SaveableSpawnPlayerAct>(ID++);
        InsertType<SaveableWittleAct>(ID++);
        InsertType<SaveableSawAttackAct>(ID++);
        InsertType<SaveableSnareTrapMoveAct>(ID++);
        InsertType<SaveableMeatSlabThrowAct>(ID++);

        //Test
        InsertType<ByteReaderTest>(ID++);
        InsertType<ByteReaderTestSub>(ID++);

        //SaveableObjects
        InsertType<HazardObjectSaveData>(ID++);
        InsertType<HelperObjectSaveData>(ID++);
        InsertType<ObstacleObjectSaveData>(ID++);
        InsertType<PlayerObjectSaveData>(ID++);
        InsertType<ResolveObjectSaveData>(ID++);

        //SaveablePassives
        InsertType<PassiveAnimalWhispererSaveData>(ID++);
        InsertType<PassiveCarrotSaveData>(ID++);
        InsertType<PassiveEagleFeatherSaveData>(ID++);
        InsertType<PassiveFastFingersSaveData>(ID++);
        InsertType<PassiveFletcherSaveData>(ID++);
        InsertType<PassiveHoldupSaveData>(ID++);
        InsertType<PassiveIntimidateSaveData>(ID++);
        InsertType<PassiveLightFootSaveData>(ID++);
        InsertType<PassiveNotoriousSaveData>(ID++);
        InsertType<PassiveOutOfSightSaveData>(ID++);
        InsertType<PassiveReflexesSaveData>(ID++);
        InsertType<PassiveSaddleSaveData>(ID++);
        InsertType<PassiveSmellingSaltsSaveData>(ID++);
        InsertType<PassiveSnakeBiteKitSaveData>(ID++);
        InsertType<PassiveThickSkinSaveData>(ID++);
        InsertType<PassiveStockpileSaveData>(ID++);
        InsertType<PassiveSwindleSaveData>(ID++);
        InsertType<PassiveSplintSaveData>(ID++);
        InsertType<PassiveBrassKnucklesSaveData>(ID++);
        InsertType<PassiveMeatSlabSaveData>(ID++);
        InsertType<PassiveQuickDrawGlovesSaveData>(ID++);

        //SaveableSkills
        InsertType<CheckForTrapsSkillSaveData>(ID++);
        InsertType<ComebackSkillSaveData>(ID++);
        InsertType<EnergyBurstSkillSaveData>(ID++);
        InsertType<ExplosiveShotsSkillSaveData>(ID++);
        InsertType<RicochetSkillSaveData>(ID++);
        InsertType<ShortFuseSkillSaveData>(ID++);
        InsertType<SixShooterSkillSaveData>(ID++);
        InsertType<SlugShotSkillSaveData>(ID++);
        InsertType<SmokingGunsSkillSaveData>(ID++);
        InsertType<WittleSkillSaveData>(ID++);
        InsertType<TriggerHappySkillSaveData>(ID++);
        InsertType<SabotageSkillSaveData>(ID++);

        //SaveableGear
        InsertType<BowieKnifeGearSaveData>(ID++);
        InsertType<CarrotGearSaveData>(ID++);
        InsertType<CigarGearSaveData>(ID++);
        InsertType<EagleFeatherGearSaveData>(ID++);
        InsertType<MacheteGearSaveData>(ID++);
        InsertType<SaddleGearSaveData>(ID++);
        InsertType<SmellingSaltsGearSaveData>(ID++);
        InsertType<SnakeBiteKitGearSaveData>(ID++);
        InsertType<SawGearSaveData>(ID++);
        InsertType<SplintGearSaveData>(ID++);
        InsertType<BrassKnucklesGearSaveData>(ID++);
        InsertType<SnareTrapGearSaveData>(ID++);

        InsertType<MeatSlabGearSaveData>(ID++);

        InsertType<QuickDrawGlovesGearSaveData>(ID++);

        //SaveableAI
        InsertType<BearAISaveData>(ID++);
        InsertType<BeesAISaveData>(ID++);
        InsertType<BuffaloAISaveData>(ID++);
        InsertType<CannonAISaveData>(ID++);
        InsertType<CougarAISaveData>(ID++);
        InsertType<HorseAISaveData>(ID++);
        InsertType<RattlesnakeAISaveData>(ID++);
        InsertType<TornadoAISaveData>(ID++);

        //SaveableAilments
        InsertType<ActionRelayAilmentSaveData>(ID++);
        InsertType<ArcShotAilmentSaveData>(ID++);
        InsertType<BleedAilmentSaveData>(ID++);
        InsertType<BurnAilmentSaveData>(ID++);
        InsertType<ComebackAilmentSaveData>(ID++);
        InsertType<ConfuseAilmentSaveData>(ID++);
        InsertType<CustomTriggerTimerAilmentSaveData>(ID++);
        InsertType<DemolitionistReloadCounterSaveData>(ID++);
        InsertType<EnergyBurstAilmentSaveData>(ID++);
        InsertType<ExplosiveShotsAilmentSaveData>(ID++);
        InsertType<FirstKillAilmentSaveData>(ID++);
        InsertType<GhostSpawnerAilmentSaveData>(ID++);
        InsertType<HorseMountedAilmentSaveData>(ID++);
        InsertType<IntimidateAilmentSaveData>(ID++);
        InsertType<LimitedLifetimeAilmentSaveData>(ID++);
        InsertType<OutOfSightAilmentSaveData>(ID++);
        InsertType<OutOfSightInvisibleAilmentSaveData>(ID++);
        InsertType<ParalyzeAilmentSaveData>(ID++);
        InsertType<PoisonAilmentSaveData>(ID++);
        InsertType<PowderKegExplodeTimerAilmentSaveData>(ID++);
        InsertType<ShortFuseAilmentSaveData>(ID++);
        InsertType<SleepAilmentSaveData>(ID++);
        InsertType<SlugShotAilmentSaveData>(ID++);
        InsertType<SnareAilmentSaveData>(ID++);
        InsertType<SpawnOnDeathAilmentSaveData>(ID++);
        InsertType<SpawnOnDeathAilmentAmmoSaveData>(ID++);
        InsertType<SporesOnTriggerAilmentSaveData>(ID++);
        InsertType<StuckAilmentSaveData>(ID++);
        InsertType<TrapOwnerTriggerChanceAilmentSaveData>(ID++);
        InsertType<MineOwnerTriggerChanceAilmentSaveData>(ID++);
        InsertType<WantedHorseAilmentSaveData>(ID++);
        InsertType<SwindleAilmentSaveData>(ID++);

        //SuddenDeathSaveData
        InsertType<DustStormSuddenDeathSaveData>(ID++);
        InsertType<PowderKegsSuddenDeathSaveData>(ID++);
        InsertType<WildAnimalsSuddenDeathSaveData>(ID++);


        //NEVER roll over ID to 0; it WILL cause mass corruption of older saved data
        //Add all new classes at the bottom, and don't re-arrange existing classes
    }



    /// <summary>
    /// Forward map used when writing: the runtime type of a value picks its ID byte. A type missing
    /// from this map is rejected as a root and written with undefinedByteBalue when nested.
    /// </summary>
    private static Dictionary<Type, byte>      saveableTypes;
    /// <summary>
    /// Reverse map used when reading: the leading byte picks the concrete type to create before its
    /// fields are filled.
    /// </summary>
    private static Dictionary<byte, Type>      loadableTypes;

    /// <summary>
    /// Marker byte written where an ID would go, for a null object reference. The size pass counts
    /// it as BUFFER_SIZE_BYTE.
    /// </summary>
    private const byte  nullByteValue      = 255;
    /// <summary>
    /// Written as a short where a length would go, for null strings, arrays, Lists and Queues. For
    /// collections the reader returns null on exactly -1 and logs an error on any other negative
    /// value.
    /// </summary>
    private const short nullShortValue     = -1;
    /// <summary>
    /// Marker byte for an object whose type is not registered. Only its public fields follow, with
    /// no type information, so the reader can rebuild it only as the declared field type.
    /// </summary>
    private const byte  undefinedByteBalue = 254;

    /// <summary>
    /// Running count of bools, handed by ref to ByteArrayConverter on write and to the reader on
    /// load. It has to start at zero for every pass, which is why it is always reset together with
    /// ResetBoolCompression.
    /// </summary>
    private static int boolCount;

    /// <summary>
    /// Adds the type to both maps and reserves its cache slot. Dictionary.Add throws on a duplicate
    /// key, so registering a type or an ID twice makes the static constructor fail and leaves the
    /// class unusable.
    /// </summary>
    private static void InsertType<T>(byte ID) {
        var type = typeof(T);
        saveableTypes.Add(type, ID);
        loadableTypes.Add(ID, type);
        cachedFieldInfos.Add(null);
    }

    /// <summary>
    /// Returns null with a warning for an unregistered type. GetConversionByteArraySize relies on
    /// that null and uses ?? to fall back to the uncached field list.
    /// </summary>
    private static FieldInfo[] GetFieldInfos(Type type) {
        byte ID;
        if (!saveableTypes.TryGetValue(type, out ID)) {
            Debug.LogWarning($"Writing object away that's not defined in save loadable of type {type}");
            return null;
        } else {
            return GetFieldInfos(ID);
        }
    }

    /// <summary>
    /// Field list for unregistered types. It uses the same public-instance filter and sort as the
    /// registered path, but it is recomputed on every call because there is no ID slot to cache it
    /// in.
    /// </summary>
    private static FieldInfo[] GetUndefinedFieldInfos(Type type) {
        var fieldInfos = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
        QuickSort(fieldInfos);
        return fieldInfos;
    }

    private static List<FieldInfo[]> cachedFieldInfos;
    /// <summary>
    /// Called only with IDs that came out of a successful lookup. An unregistered byte would index
    /// past the end of cachedFieldInfos.
    /// </summary>
    private static FieldInfo[] GetFieldInfos(byte ID) {
        FieldInfo[] fieldInfos;
        // A slot filled by an earlier call is returned directly. A type with no public fields
        // caches an empty array, which is not null, so it also counts as a hit.
        if ((fieldInfos = cachedFieldInfos[ID]) != null) {
            return fieldInfos;
        } else {
            // Only public instance fields take part. Private fields, static fields and properties
            // are never written or read, and on load they keep default values because the object
            // is created uninitialized.
            fieldInfos = loadableTypes[ID]
            .GetFields(
                BindingFlags.Instance
                | BindingFlags.Public
            );
            //We want to make sure fields are always loaded in the same order
            QuickSort(fieldInfos);
            //CACHE!
            cachedFieldInfos[ID] = fieldInfos;
            //Respond
            return fieldInfos;
        }
    }

    // --- BYTEARRAY TO OBEJCT ---
    // ---------------------------

    public static object ConvertToObject(byte[] byteArray) {
        // Zero bytes cannot even hold the type ID, so empty input is rejected the same way as
        // null.
        if (byteArray == null || byteArray.Length == 0) {
            Debug.LogWarning("Trying to ConvertToObject a \"null\" or empty byte[]");
            return null;
        }

        var reader = new ByteArrayReader(byteArray);

        // The root object is stored as its ID followed directly by its fields, with no null or
        // undefined marker. This matches what the write pass produces for a registered root.
        byte ID        = reader.ReadByte();
        Type type;
        // An ID missing from loadableTypes means the registration list has no entry with that
        // number, and the caller gets null rather than an exception.
        if (!loadableTypes.TryGetValue(ID, out type)) {
            Debug.Log("It seems the data you're trying to load is not longer valid for this version.");
            return null;
        }

        // Bool state is reset only after the ID checks, so an early return resets nothing.
        boolCount = 0;
        ByteArrayConverter.ResetBoolCompression();

        // GetUninitializedObject skips every constructor and field initializer. Any field the loop
        // below does not set stays zero or null.
        object obj = FormatterServices.GetUninitializedObject(type);

        // This is the same sorted, cached list the writer used for this ID, which is what makes
        // reading by position line up with writing.
        var fieldInfos = GetFieldInfos(ID);

        // Each field reader consumes exactly the bytes written for that field. A mismatch in one
        // field shifts every field that comes after it.
        for (int i = 0; i < fieldInfos.Length; i++) {
            var            field     = fieldInfos[i];
            // This recursively reads what's left of the byte[]
            object fieldValue = ReadFromByteArray(field.FieldType, reader);
            field.SetValue(obj, fieldValue);
        }
        return obj;
    }

    /// <summary>
    /// Decodes one value of the declared type at the reader's current position. Primitives and
    /// strings are read directly, and enums are read as their underlying integer type. Arrays,
    /// Lists and Queues read a short count and then that many elements. Anything else reads an ID
    /// byte, which selects null, an unregistered object or a registered type that may be a subtype.
    /// </summary>
    private static object ReadFromByteArray(Type type, ByteArrayReader reader) {
        if (type == typeof(int)) {
            return reader.ReadInt();
        } else if (type == typeof(short)) {
            return reader.ReadShort();
        } else if (type == typeof(byte)) {
            return reader.ReadByte();
        } else if (type == typeof(long)) {
            return reader.ReadLong();
        } else if (type == typeof(bool)) {
            // boolCount is passed by ref so that consecutive bools are read from shared storage
            // the same way ByteArrayConverter packed them on write.
            return reader.ReadBool(ref boolCount);
        } else if (type == typeof(float)) {
            return reader.ReadFloat();
        } else if (type == typeof(double)) {
            return reader.ReadDouble();
        } else if (type == typeof(string)) {
            return reader.ReadString();
        } else if (type.IsEnum) {
            // Example: an enum backed by byte is read as one byte, and Enum.ToObject then wraps it
            // back into the enum type. This mirrors the writer's Convert.ChangeType step.
            var underlyingType = Enum.GetUnderlyingType(type);
            var underlyingObj = ReadFromByteArray(underlyingType, reader);

            return Enum.ToObject(type, underlyingObj);
        } else if (type.IsArray) {
            // Collections are read differently - this is so their
            // elements can be recursively read using ReadFromByteArray
            short collectionSize = reader.ReadShort();
            // -1 is the null marker written by WriteToByteArray_NullObject_*. It keeps a null
            // array distinct from an empty one, which has count 0.
            if (collectionSize == -1) return null;
            // No other negative count is a valid length, so the array is abandoned and null is
            // returned with an error.
            if (collectionSize < 0) {
                Debug.LogError($"SaveData tried to load a collection with invalid size {collectionSize}");
                return null;
            }

            Type itemType = type.GetElementType();

            // Elements are read with the declared element type. In an array of a base type, each
            // element still gets its concrete type from its own ID byte.
            Array array = Array.CreateInstance(itemType, collectionSize);

            for (int i = 0; i < collectionSize; i++) {
                object item = ReadFromByteArray(itemType, reader);
                array.SetValue(item, i);
            }
            return array;
        } else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
            // .ReadShort advances the reader pointer, so order is important
            short collectionSize = reader.ReadShort();
            if (collectionSize == -1) return null;
            if (collectionSize < 0) {
                Debug.LogError($"SaveData tried to load a collection with invalid size {collectionSize}");
                return null;
            }

            Type itemType = type.GetGenericArguments()[0];
            // List<T>(int) is looked up by reflection because T is known only at run time. The
            // count is passed as the initial capacity, not as contents.
            ConstructorInfo ctor = type.GetConstructor(new Type[] { typeof(Int32) });

            // IList does not have a .Add()
            IList list = (IList)ctor.Invoke(new object[] { collectionSize });
            for (int i = 0; i < collectionSize; i++) {
                object item = ReadFromByteArray(itemType, reader);
                list.Add(item);
            }
            return list;
        } else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Queue<>)) {
            // .ReadShort advances the reader pointer, so order is important
            short collectionSize = reader.ReadShort();
            if (collectionSize == -1) return null;
            if (collectionSize < 0) {
                Debug.LogError($"SaveData tried to load a collection with invalid size {collectionSize}");
                return null;
            }

            Type itemType = type.GetGenericArguments()[0];
            ConstructorInfo ctor = type.GetConstructor(new Type[] { typeof(Int32) });

            // Queue<T> has no non-generic add, so Enqueue is found by reflection and invoked once
            // per element. The writer enumerated the queue from its front, so enqueuing in read
            // order restores the original dequeue order.
            object queue = ctor.Invoke(new object[] { collectionSize });
            MethodInfo enqueueMethod = type.GetMethod("Enqueue");
            for (int i = 0; i < collectionSize; i++) {
                enqueueMethod.Invoke(queue, new object[] {
                    ReadFromByteArray(itemType, reader)
                });
            }
            return queue;
        } else {
            // Reference types other than strings and the three collection kinds start with one
            // byte: nullByteValue, undefinedByteBalue or a registered ID.
            byte ID = reader.ReadByte();
            if (ID == nullByteValue) {
                return null;
            } else if (ID == undefinedByteBalue) {
                // An undefined object carries no concrete type, so it is rebuilt as the declared
                // field type, and an abstract type cannot be instantiated.
                if (type.IsAbstract) {
                    Debug.LogError($"SaveData tried to load an undefined object of abstract type {type}");
                    return null;
                }
                object obj = FormatterServices.GetUninitializedObject(type);

                // Field order comes from the declared type here. It matches the writer's order
                // only when the written object was of exactly that type, because the writer used
                // the runtime type.
                var fieldInfos = GetUndefinedFieldInfos(type);

                for (int i = 0; i < fieldInfos.Length; i++) {
                    var            field     = fieldInfos[i];
                    // This recursively reads what's left of the byte[]
                    object fieldValue = ReadFromByteArray(field.FieldType, reader);
                    field.SetValue(obj, fieldValue);
                }
                return obj;
            }

            // Object is not null (or serialized as such) - read given type
            Type subType;
            if (!loadableTypes.TryGetValue(ID, out subType)) {
                // Not really much to do if this pops up.
                Debug.LogError($"SaveData tried to load an object with ID {ID} that doesn't exist");
                return null;
            }
            // A field declared as a base type or interface accepts any registered type assignable
            // to it. An unrelated type is refused and null is returned.
            if (!type.IsAssignableFrom(subType)) {
                Debug.LogError($"SaveData tried to load an object of type {subType} into a field of type {type}");
                return null;
            }

            // The object is built as the stored subtype, not the declared type, and is filled
            // using that subtype's cached field list.
            object subObj = FormatterServices.GetUninitializedObject(subType);

            var subFieldInfos = GetFieldInfos(ID);

            for (int i = 0; i < subFieldInfos.Length; i++) {
                var            field     = subFieldInfos[i];
                // This recursively reads what's left of the byte[]
                object fieldValue = ReadFromByteArray(field.FieldType, reader);
                field.SetValue(subObj, fieldValue);
            }
            return subObj;
        }
    }

    // --- OBJECT TO BYTEARRAY ---
    // ---------------------------

    // -- UNSAFE --

    public static byte[] ConvertToByteArray_Unsafe(object value) {

        // There is no null check here, so a null value throws a NullReferenceException at GetType.
        // ConvertToByteArray_Safe is the variant that logs and returns an empty array instead.
        Type type = value.GetType();
        byte ID;
        // Only registered types can be the root, because ConvertToObject needs a known ID at
        // position zero. An unregistered root gives a zero-length array, which ConvertToObject in
        // turn rejects.
        if (!saveableTypes.TryGetValue(type, out ID)) {
            Debug.LogWarning($"Type {type} is not recognized as a saveable object");
            // Return blank object;
            return new byte[] { };
        }

        // The first reset prepares the bool state for the size pass, which advances that state the
        // same way the write pass will.
        boolCount = 0;
        ByteArrayConverter.ResetBoolCompression();

        // The exact length comes from a dry run over the same graph. Both passes must therefore
        // advance by the same number of bytes for every value, or the written data and the
        // allocated array will disagree.
        int conversionArraySize = GetConversionByteArraySize(value);
        var conversionArray = new byte[conversionArraySize];

        // The second reset lets the write pass pack bools from the same starting state the size
        // pass counted from.
        boolCount = 0;
        ByteArrayConverter.ResetBoolCompression();

        WriteToByteArray_Unsafe(conversionArray, value);

        return conversionArray;
    }

    private static void WriteToByteArray_Unsafe(byte[] byteArray, object uncastValue) {
        // This overload resets again, so it always starts from a clean bool state even when the
        // caller has already reset.
        boolCount = 0;
        ByteArrayConverter.ResetBoolCompression();

        // The index is threaded by ref through every recursive call, and each write moves it past
        // the bytes it produced.
        int index = 0;
        WriteToByteArray_Unsafe(byteArray, uncastValue, ref index);
    }

    /// <summary>
    /// Writes one non-null value at currentIndex, choosing the encoding from the runtime type.
    /// Callers send null values to WriteToByteArray_NullObject_Unsafe with the declared type, so no
    /// null reaches this method from inside the class.
    /// </summary>
    private static void WriteToByteArray_Unsafe(byte[] byteArray, object uncastValue, ref int currentIndex) {
        var type = uncastValue.GetType();
        if (type == typeof(int)) {
            int value = (int)uncastValue;
            ByteArrayConverter.ToByteArray_Safe(value, byteArray, ref currentIndex);
        } else if (type == typeof(short)) {
            short value = (short)uncastValue;
            ByteArrayConverter.ToByteArray_Safe(value, byteArray, ref currentIndex);
        } else if (type == typeof(byte)) {
            byte value = (byte)uncastValue;
            ByteArrayConverter.ToByteArray(value, byteArray, ref currentIndex);
        } else if (type == typeof(long)) {
            long value = (long)uncastValue;
            ByteArrayConverter.ToByteArray_Safe(value, byteArray, ref currentIndex);
        } else if (type == typeof(bool)) {
            bool value = (bool)uncastValue;
            // Bools go through the shared boolCount so ByteArrayConverter can pack them. The size
            // pass applied the same counter to the same sequence of bools.
            ByteArrayConverter.ToByteArray(value, byteArray, ref currentIndex, ref boolCount);
        } else if (type == typeof(float)) {
            float value = (float)uncastValue;
            ByteArrayConverter.ToByteArray_Safe(value, byteArray, ref currentIndex);
        } else if (type == typeof(double)) {
            double value = (double)uncastValue;
            ByteArrayConverter.ToByteArray_Safe(value, byteArray, ref currentIndex);
        } else if (type == typeof(string)) {
            string value = (string)uncastValue;
            ByteArrayConverter.ToByteArray(value, byteArray, ref currentIndex);
        } else if (type.IsEnum) {
            Enum value = (Enum)uncastValue;
            // Converts the enum to its underlying integral type and writes that; for example, an
            // int-backed enum becomes a boxed int. An enum therefore costs the same bytes as its
            // underlying type.
            object underlyingValue = System.Convert.ChangeType(value, value.GetTypeCode());
            WriteToByteArray_Unsafe(byteArray, underlyingValue, ref currentIndex);
        } else if (type.IsArray) {
            // Collections are treated differently here - this is so their
            // elements can be recursively read by WriteToByteArray
            Array collection   = (Array)uncastValue;
            Type   collType    = type.GetElementType();
            // The count is stored as a short. The reader treats -1 as null and any other negative
            // as invalid, so lengths have to stay within the positive short range.
            short  collSize    = (short)collection.Length;

            // The count goes through the recursive call as a boxed short, so the short branch
            // writes it.
            WriteToByteArray_Unsafe(byteArray, collSize, ref currentIndex);

            foreach (var item in collection) {
                if (item != null) {
                    WriteToByteArray_Unsafe(byteArray, item, ref currentIndex);
                } else {
                    // A null element has no runtime type to inspect, so its marker is chosen by
                    // the declared element type.
                    WriteToByteArray_NullObject_Unsafe(byteArray, collType, ref currentIndex);
                }
            }
        } else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
            // Same layout as arrays, a short count followed by the elements. The IList view
            // supplies Count and enumeration without knowing T.
            IList collection = (IList)uncastValue;
            Type  collType   = type.GetGenericArguments()[0];
            short collSize = (short)collection.Count;

            WriteToByteArray_Unsafe(byteArray, collSize, ref currentIndex);

            foreach (var item in collection) {
                if (item != null) {
                    WriteToByteArray_Unsafe(byteArray, item, ref currentIndex);
                } else {
                    WriteToByteArray_NullObject_Unsafe(byteArray, collType, ref currentIndex);
                }
            }
        } else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Queue<>)) {
            IEnumerable collection = (IEnumerable)uncastValue;
            Type  collType   = type.GetGenericArguments()[0];

            short collSize = 0;
            // We don't have an easy overload for getting the queue's length
            // We're going to iterate over the number of elements and set the
            // size afterwards.

            // Instead of having multiple instances of inserting the size of
            // the array (and going back and forth the buffer), we store the
            // current index and move the pointer
            int returnIndex     = currentIndex;
            currentIndex       += ByteArrayConverter.BUFFER_SIZE_SHORT;

            foreach (var item in collection) {
                collSize++;
                if (item != null) {
                    WriteToByteArray_Unsafe(byteArray, item, ref currentIndex);
                } else {
                    WriteToByteArray_NullObject_Unsafe(byteArray, collType, ref currentIndex);
                }
            }

            // Write size of array to array
            // We need to do this afterwards because we don't know
            // the size of the queue until we iterate it
            WriteToByteArray_Unsafe(byteArray, collSize, ref returnIndex);
        } else {
            // A registered object writes its ID. An unregistered one writes undefinedByteBalue
            // followed by its own public fields, which the reader can decode only as the declared
            // field type.
            byte ID;
            if (!saveableTypes.TryGetValue(type, out ID)) {
                Debug.LogWarning($"Writing object away that's not defined in save loadable of type {type}");
                ID = undefinedByteBalue;
            }
            WriteToByteArray_Unsafe(byteArray, ID, ref currentIndex);

            // The undefined path bypasses the cache because there is no ID slot to store its field
            // list in.
            var fieldInfos = ID == undefinedByteBalue ? GetUndefinedFieldInfos(type) : GetFieldInfos(ID);
            foreach (var field in fieldInfos) {
                // GetValue boxes value-type fields, so only reference-type fields can give null
                // here.
                object fieldValue = field.GetValue(uncastValue);
                if (fieldValue != null) {
                    WriteToByteArray_Unsafe(byteArray, fieldValue, ref currentIndex);
                } else {
                    // The declared field type, not the missing value, decides the null marker.
                    // Strings and collections get a short -1, and everything else gets a single
                    // nullByteValue byte.
                    WriteToByteArray_NullObject_Unsafe(byteArray, field.FieldType, ref currentIndex);
                }
            }
        }
    }

    /// <summary>
    /// The branches have to agree with GetConversionByteArraySize_NullObject in size and with
    /// ReadFromByteArray's checks. For a string, array, List or Queue the reader first reads a
    /// short count; for anything else it reads an ID byte.
    /// </summary>
    private static void WriteToByteArray_NullObject_Unsafe(byte[] byteArray, Type baseType, ref int currentIndex) {
        if (baseType == typeof(string)) {
            ByteArrayConverter.ToByteArray_Safe(nullShortValue, byteArray, ref currentIndex);
        } else if (baseType.IsArray) {
            ByteArrayConverter.ToByteArray_Safe(nullShortValue, byteArray, ref currentIndex);
        } else if (baseType.IsGenericType && baseType.GetGenericTypeDefinition() == typeof(List<>)) {
            ByteArrayConverter.ToByteArray_Safe(nullShortValue, byteArray, ref currentIndex);
        } else if (baseType.IsGenericType && baseType.GetGenericTypeDefinition() == typeof(Queue<>)) {
            ByteArrayConverter.ToByteArray_Safe(nullShortValue, byteArray, ref currentIndex);
        } else {
            ByteArrayConverter.ToByteArray(nullByteValue, byteArray, ref currentIndex);
        }
    }

    // -- SAFE --

    public static byte[] ConvertToByteArray_Safe(object value) {
        // Unlike the unsafe entry point, a null root is logged and turned into an empty array
        // instead of throwing at GetType.
        if (value == null) {
            Debug.LogWarning("Trying to serialize \"null\" object to byte[]!");
            return new byte[] { };
        }

        Type type = value.GetType();
        byte ID;
        if (!saveableTypes.TryGetValue(type, out ID)) {
            Debug.LogWarning($"Type {type} is not recognized as a saveable object");
            // Return blank object;
            return new byte[] { };
        }

        boolCount = 0;
        ByteArrayConverter.ResetBoolCompression();

        // The bytes produced are the same as from ConvertToByteArray_Unsafe. Both paths share the
        // size pass, and in the code here they differ only in the null check on the root.
        int conversionArraySize = GetConversionByteArraySize(value);
        var conversionArray = new byte[conversionArraySize];

        boolCount = 0;
        ByteArrayConverter.ResetBoolCompression();

        WriteToByteArray_Safe(conversionArray, value);

        return conversionArray;
    }

    private static void WriteToByteArray_Safe(byte[] byteArray, object uncastValue) {
        boolCount = 0;
        ByteArrayConverter.ResetBoolCompression();

        int index = 0;
        WriteToByteArray_Safe(byteArray, uncastValue, ref index);
    }

    /// <summary>
    /// Mirrors WriteToByteArray_Unsafe branch for branch, recursing into itself and into
    /// WriteToByteArray_NullObject_Safe. A new type branch has to be matched in both writers, in
    /// the size pass and in the reader.
    /// </summary>
    private static void WriteToByteArray_Safe(byte[] byteArray, object uncastValue, ref int currentIndex) {
        var type = uncastValue.GetType();
        if (type == typeof(int)) {
            int value = (int)uncastValue;
            ByteArrayConverter.ToByteArray_Safe(value, byteArray, ref currentIndex);
        } else if (type == typeof(short)) {
            short value = (short)uncastValue;
            ByteArrayConverter.ToByteArray_Safe(value, byteArray, ref currentIndex);
        } else if (type == typeof(byte)) {
            byte value = (byte)uncastValue;
            ByteArrayConverter.ToByteArray(value, byteArray, ref currentIndex);
        } else if (type == typeof(long)) {
            long value = (long)uncastValue;
            ByteArrayConverter.ToByteArray_Safe(value, byteArray, ref currentIndex);
        } else if (type == typeof(bool)) {
            bool value = (bool)uncastValue;
            ByteArrayConverter.ToByteArray(value, byteArray, ref currentIndex, ref boolCount);
        } else if (type == typeof(float)) {
            float value = (float)uncastValue;
            ByteArrayConverter.ToByteArray_Safe(value, byteArray, ref currentIndex);
        } else if (type == typeof(double)) {
            double value = (double)uncastValue;
            ByteArrayConverter.ToByteArray_Safe(value, byteArray, ref currentIndex);
        } else if (type == typeof(string)) {
            string value = (string)uncastValue;
            ByteArrayConverter.ToByteArray(value, byteArray, ref currentIndex);
        } else if (type.IsEnum) {
            Enum value = (Enum)uncastValue;
            object underlyingValue = System.Convert.ChangeType(value, value.GetTypeCode());
            WriteToByteArray_Safe(byteArray, underlyingValue, ref currentIndex);
        } else if (type.IsArray) {
            // Collections are treated differently here - this is so their
            // elements can be recursively read by WriteToByteArray
            var collection = (Array)uncastValue;
            var collType   = type.GetElementType();
            var collSize   = (short)collection.Length;

            WriteToByteArray_Safe(byteArray, collSize, ref currentIndex);

            foreach (var item in collection) {
                if (item != null) {
                    WriteToByteArray_Safe(byteArray, item, ref currentIndex);
                } else {
                    WriteToByteArray_NullObject_Safe(byteArray, collType, ref currentIndex);
                }
            }
        } else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
            IList collection = (IList)uncastValue;
            Type  collType   = type.GetGenericArguments()[0];
            short collSize = (short)collection.Count;

            WriteToByteArray_Safe(byteArray, collSize, ref currentIndex);

            foreach (var item in collection) {
                if (item != null) {
                    WriteToByteArray_Safe(byteArray, item, ref currentIndex);
                } else {
                    WriteToByteArray_NullObject_Safe(byteArray, collType, ref currentIndex);
                }
            }
        } else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Queue<>)) {
            IEnumerable collection = (IEnumerable)uncastValue;
            Type  collType   = type.GetGenericArguments()[0];

            short collSize = 0;
            // We don't have an easy overload for getting the queue's length
            // We're going to iterate over the number of elements and set the
            // size afterwards.

            // Instead of having multiple instances of inserting the size of
            // the array (and going back and forth the buffer), we store the
            // current index and move the pointer
            int returnIndex     = currentIndex;
            // Skips the count slot; the count is written last through returnIndex, once
            // enumeration has counted the items.
            currentIndex       += ByteArrayConverter.BUFFER_SIZE_SHORT;

            foreach (var item in collection) {
                collSize++;
                if (item != null) {
                    WriteToByteArray_Safe(byteArray, item, ref currentIndex);
                } else {
                    WriteToByteArray_NullObject_Safe(byteArray, collType, ref currentIndex);
                }
            }

            // Write size of array to array
            // We need to do this afterwards because we don't know
            // the size of the queue until we iterate it
            WriteToByteArray_Safe(byteArray, collSize, ref returnIndex);
        } else {
            byte ID;
            if (!saveableTypes.TryGetValue(type, out ID)) {
                Debug.LogWarning($"Writing object away that's not defined in save loadable of type {type}");
                ID = undefinedByteBalue;
            }
            WriteToByteArray_Safe(byteArray, ID, ref currentIndex);

            var fieldInfos = ID == undefinedByteBalue ? GetUndefinedFieldInfos(type) : GetFieldInfos(ID);
            foreach (var field in fieldInfos) {
                object fieldValue = field.GetValue(uncastValue);
                if (fieldValue != null) {
                    WriteToByteArray_Safe(byteArray, fieldValue, ref currentIndex);
                } else {
                    WriteToByteArray_NullObject_Safe(byteArray, field.FieldType, ref currentIndex);
                }
            }
        }
    }

    /// <summary>
    /// Same markers as the unsafe variant. If one were changed without the other, the two write
    /// paths would produce different bytes for the same data.
    /// </summary>
    private static void WriteToByteArray_NullObject_Safe(byte[] byteArray, Type baseType, ref int currentIndex) {
        if (baseType == typeof(string)) {
            ByteArrayConverter.ToByteArray_Safe(nullShortValue, byteArray, ref currentIndex);
        } else if (baseType.IsArray) {
            ByteArrayConverter.ToByteArray_Safe(nullShortValue, byteArray, ref currentIndex);
        } else if (baseType.IsGenericType && baseType.GetGenericTypeDefinition() == typeof(List<>)) {
            ByteArrayConverter.ToByteArray_Safe(nullShortValue, byteArray, ref currentIndex);
        } else if (baseType.IsGenericType && baseType.GetGenericTypeDefinition() == typeof(Queue<>)) {
            ByteArrayConverter.ToByteArray_Safe(nullShortValue, byteArray, ref currentIndex);
        } else {
            ByteArrayConverter.ToByteArray(nullByteValue, byteArray, ref currentIndex);
        }
    }

    // -- SIZE OF ARRAY --

    private static int GetConversionByteArraySize(object uncastValue) {
        // Walks the same graph with the same branches as the writers and sums the bytes each value
        // will take. For bools the result depends on boolCount, so the size pass and the write
        // pass must see the bools in the same order.
        var type = uncastValue.GetType();

        //Native types
        if (type == typeof(int)) {
            int value = (int)uncastValue;
            return ByteArrayConverter.ByteArraySize(value);
        } else if (type == typeof(short)) {
            short value = (short)uncastValue;
            return ByteArrayConverter.ByteArraySize(value);
        } else if (type == typeof(byte)) {
            byte value = (byte)uncastValue;
            return ByteArrayConverter.ByteArraySize(value);
        } else if (type == typeof(long)) {
            long value = (long)uncastValue;
            return ByteArrayConverter.ByteArraySize(value);
        } else if (type == typeof(bool)) {
            bool value = (bool)uncastValue;
            return ByteArrayConverter.ByteArraySize(value, ref boolCount);
        } else if (type == typeof(float)) {
            float value = (float)uncastValue;
            return ByteArrayConverter.ByteArraySize(value);
        } else if (type == typeof(double)) {
            double value = (double)uncastValue;
            return ByteArrayConverter.ByteArraySize(value);
        } else if (type == typeof(string)) {
            string value = (string)uncastValue;
            return ByteArrayConverter.ByteArraySize(value);
        } else if (type.IsEnum) {
            Enum value = (Enum)uncastValue;
            object underlyingValue = System.Convert.ChangeType(uncastValue, value.GetTypeCode());
            return GetConversionByteArraySize(underlyingValue);
        } else if (type.IsArray) {
            // Starts with the short count slot and then adds each element or its null marker.
            // Example: an int[] of three elements takes BUFFER_SIZE_SHORT plus three times
            // ByteArraySize of an int.
            int totalSize  = ByteArrayConverter.BUFFER_SIZE_SHORT;

            Array collection = (Array)uncastValue;
            Type  collType = type.GetElementType();

            foreach (var item in collection) {
                if (item != null) {
                    totalSize += GetConversionByteArraySize(item);
                } else {
                    totalSize += GetConversionByteArraySize_NullObject(collType);
                }
            }

            return totalSize;
        } else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
            int totalSize  = ByteArrayConverter.BUFFER_SIZE_SHORT; // Size of collection

            IList collection = (IList)uncastValue;
            Type  collType = type.GetGenericArguments()[0];

            foreach (var item in collection) {
                if (item != null) {
                    totalSize += GetConversionByteArraySize(item);
                } else {
                    totalSize += GetConversionByteArraySize_NullObject(collType);
                }
            }

            return totalSize;
        } else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Queue<>)) {
            // Reserves the count slot up front, just as the writer does before back-filling it.
            int totalSize  = ByteArrayConverter.BUFFER_SIZE_SHORT; // Size fo collection

            IEnumerable collection = (IEnumerable)uncastValue;
            Type  collType   = type.GetGenericArguments()[0];

            foreach (var item in collection) {
                if (item != null) {
                    totalSize += GetConversionByteArraySize(item);
                } else {
                    totalSize += GetConversionByteArraySize_NullObject(collType);
                }
            }

            return totalSize;
        } else {
            // One byte for the ID or marker, then the fields. For an unregistered type
            // GetFieldInfos logs a warning, and the uncached field list is used instead, matching
            // the writers' undefinedByteBalue path.
            int totalSize  = ByteArrayConverter.BUFFER_SIZE_BYTE; // ID
            var fieldInfos = GetFieldInfos(type) ?? GetUndefinedFieldInfos(type);

            foreach (var field in fieldInfos) {
                object fieldValue = field.GetValue(uncastValue);
                if (fieldValue != null) {
                    totalSize += GetConversionByteArraySize(field.GetValue(uncastValue));
                } else {
                    totalSize += GetConversionByteArraySize_NullObject(field.FieldType);
                }
            }
            return totalSize;
        }
    }
    /// <summary>
    /// Has to agree with WriteToByteArray_NullObject_*: a short-sized marker for strings and the
    /// three collection kinds, and one byte for nullByteValue otherwise.
    /// </summary>
    private static int GetConversionByteArraySize_NullObject(Type baseType) {
        if (baseType == typeof(string)) {
            return ByteArrayConverter.BUFFER_SIZE_SHORT; //Special exception for null string
        } else if (baseType.IsArray) {
            return ByteArrayConverter.BUFFER_SIZE_SHORT; //Special exception for "null" length arrays
        } else if (baseType.IsGenericType && baseType.GetGenericTypeDefinition() == typeof(List<>)) {
            return ByteArrayConverter.BUFFER_SIZE_SHORT; //Special exception for "null" length collections
        } else if (baseType.IsGenericType && baseType.GetGenericTypeDefinition() == typeof(Queue<>)) {
            return ByteArrayConverter.BUFFER_SIZE_SHORT; //Special exception for "null" length collections
        } else {
            return ByteArrayConverter.BUFFER_SIZE_BYTE; // nullByteValue
        }
    }

    // -- QUICK SORT --

    private static void QuickSort(FieldInfo[] input) {
        // Sorts in place by MetadataToken. An empty array gives high = -1, so the range is empty
        // and nothing happens.
        QuickSort(input, 0, input.Length - 1);
    }

    /// <summary>
    /// Recursive quicksort over the inclusive range [low, high]. A range of zero or one element
    /// ends the recursion.
    /// </summary>
    private static void QuickSort(FieldInfo[] input, int low, int high) {
        int pivotLocation = 0;

        if (low < high) {
            // Sort elements around the pivot location
            pivotLocation = Partition(input, low, high);

            // Sort low part of the array
            QuickSort(input, low, pivotLocation - 1);

            // Sort high part of the array
            QuickSort(input, pivotLocation + 1, high);
        }
    }

    // The sub routine that sorts elements around the pivot location
    private static int Partition(FieldInfo[] input, int low, int high) {
        // Partition with the last element as pivot. Example with tokens 30, 10, 20: the pivot is
        // 20, 30 stays in place, and 10 is swapped to index 0, giving 10, 30, 20. The final swap
        // puts 20 at index 1, giving 10, 20, 30, and 1 is returned.
        int pivot     = input[high].MetadataToken; // The number to sort based on
        // lowIndex marks the end of the block of tokens smaller than the pivot. It starts one
        // before low because that block begins empty.
        int lowIndex  = (low - 1);
        for (int j = low; j < high; j++) {
            if (input[j].MetadataToken < pivot) {
                lowIndex++;
                Swap(input, lowIndex, j);
            }
        }
        // Puts the pivot right after the smaller block, which is its final sorted position.
        Swap(input, lowIndex + 1, high);
        return (lowIndex + 1);
    }

    // Swap function used by Partition
    private static void Swap(FieldInfo[] ar, int a, int b) {
        FieldInfo temp = ar[a];
        ar[a] = ar[b];
        ar[b] = temp;
    }
}
