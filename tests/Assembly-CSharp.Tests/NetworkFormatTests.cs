using System;
using System.Collections;
using System.Collections.Generic;
using MF1ServerOperations;
using MF1ServerOperations.GameOperations;
using MF1ServerOperations.Shared.Race;
using Xunit;

public class NetworkFormatTests
{
    [Fact]
    public void NormalCarPacketRoundTripKeepsValuesAndPacksRotationAndVelocityAsHalfFloats()
    {
        NormalCarData car = new NormalCarData { PosX = 1234.567f, PosY = 2.5f, PosZ = -98.125f, RotY = 0.1f, RotW = -0.75f,
            VelX = 60.5f, AngularVelZ = -1.25f, Timestamp = 4567, NormalisedTrackPosition = 0.123456f, SlipstreamValue = true,
            SmoothedRPM = 10500.5f, CurrentGear = 6, CarStateFlags = 129, RacePosition = 3, VFX = 5 };
        NormalCarPacket packet = new NormalCarPacket();

        Hashtable table = packet.ToHashtable(car);
        NormalCarData copy = new NormalCarData();
        new NormalCarPacket().FromHashtable(table, copy);

        Assert.IsType<short>(table[(byte)154]);
        Assert.Equal(1234.567f, copy.PosX);
        Assert.Equal(2.5f, copy.PosY);
        Assert.Equal(-98.125f, copy.PosZ);
        Assert.Equal(0.1f, copy.RotY, 3);
        Assert.Equal(-0.75f, copy.RotW);
        Assert.Equal(60.5f, copy.VelX);
        Assert.Equal(-1.25f, copy.AngularVelZ);
        Assert.Equal(0.123456f, copy.NormalisedTrackPosition);
        Assert.Equal(new object[] { 4567, true, 10500.5f, 6, 129, (byte)3, 5 },
            new object[] { copy.Timestamp, copy.SlipstreamValue, copy.SmoothedRPM, copy.CurrentGear, copy.CarStateFlags, copy.RacePosition, copy.VFX });

        car.PosX = 1f;
        Assert.Equal(1234.567f, (float)packet.ToHashtable(car)[(byte)150]);
        packet.InvalidatePacket();
        Assert.Equal(1f, (float)packet.ToHashtable(car)[(byte)150]);
    }

    [Fact]
    public void LocalCarPacketRoundTripKeepsLapDataAndPacksItsFlagsOnlyWhenSet()
    {
        LocalCarData car = new LocalCarData { NormalisedTrackPosition = 0.5f, SlipstreamValue = true, RacePosition = 2,
            CurrentLapTime = 61000, CurrentLap = 2, FastestLap = 59000, LapTimes = new[] { 59000, 0 }, IsServerForce = true, CarStateFlags = 512 };
        LocalCarData copy = new LocalCarData { HasFastestLapInSession = true };
        LocalCarPacket packet = new LocalCarPacket();

        Hashtable table = packet.ToHashtable(car);
        packet.FromHashtable(table, copy);

        Assert.Equal((byte)1, table[(byte)186]);
        Assert.Equal(new object[] { 0.5f, true, (byte)2, 61000, (short)2, 59000, 512, true, false },
            new object[] { copy.NormalisedTrackPosition, copy.SlipstreamValue, copy.RacePosition, copy.CurrentLapTime, copy.CurrentLap,
                copy.FastestLap, copy.CarStateFlags, copy.IsServerForce, copy.HasFastestLapInSession });
        Assert.Equal(new[] { 59000, 0 }, copy.LapTimes);

        car.IsServerForce = false;
        packet.InvalidatePacket();
        table = packet.ToHashtable(car);
        packet.FromHashtable(table, copy);

        Assert.False(table.ContainsKey((byte)186));
        Assert.False(copy.IsServerForce);
    }

    [Fact]
    public void ReflectedEventsPackTheirParametersUnderByteCodesAndRefuseAMissingRequiredOne()
    {
        Hashtable table = new RaceSetStartTimeEvent { RaceStartTime = 1234, ActorNr = 2 }.ToHashtable();
        RaceSetStartTimeEvent copy = new RaceSetStartTimeEvent();
        copy.FromHashtable(table);

        Assert.Equal(1234, table[(byte)150]);
        Assert.Equal(2, table[(byte)9]);
        Assert.Equal(2, table.Count);
        Assert.Equal(1234, copy.RaceStartTime);
        Assert.Equal(2, copy.ActorNr);
        Assert.Throws<Exception>(() => new RaceUserJoinedEvent().ToHashtable());

        SetPropertiesOperationEx operation = new SetPropertiesOperationEx { ActorNumber = 1, Properties = new Hashtable() };
        Dictionary<byte, object> parameters = operation.ToParameters();

        Assert.Equal(new byte[] { 103, 250, 251, 254 }, new SortedSet<byte>(parameters.Keys));
        Assert.Equal(1, parameters[254]);
        Assert.Equal(Master.Operations.OperationState.WaitingToBeServiced, ((GameOperationResult)operation).State);
    }
}
