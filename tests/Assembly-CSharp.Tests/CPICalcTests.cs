using System.Collections.Generic;
using MicroF1.GameData;
using Xunit;

public class CPICalcTests
{
    [Theory]
    [InlineData(-10, CPIClass.U, 1)]
    [InlineData(9, CPIClass.U, 9)]
    [InlineData(10, CPIClass.C, 1)]
    [InlineData(25, CPIClass.B, 5)]
    [InlineData(59, CPIClass.A, 9)]
    public void RatingFallsInItsClassBandWithAValueFromOneToNine(int rating, CPIClass cpiClass, int value)
    {
        CPI cpi = CPICalc.GetCPI(rating);

        Assert.Equal(cpiClass, cpi.Class);
        Assert.Equal(value, cpi.Value);
    }

    [Fact]
    public void CarTakesItsBestClassAndWeighsTheComponentsThatClassCounts()
    {
        Dictionary<ComponentType, CPI> car = new Dictionary<ComponentType, CPI>();
        car.Add(ComponentType.EngineFront, CPICalc.GetCPI(9));
        car.Add(ComponentType.WingFront, CPICalc.GetCPI(11));
        car.Add(ComponentType.WingRear, CPICalc.GetCPI(5));

        CPI cpi = CPICalc.GetCPI(car);

        Assert.Equal(CPIClass.C, cpi.Class);
        Assert.Equal(1, cpi.Value);
        Assert.True(CPICalc.ClassMaskContains(CPIClass.A, ComponentType.Tyres));
        Assert.False(CPICalc.ClassMaskContains(CPIClass.C, ComponentType.Tyres));
        Assert.True(CPICalcUnitTest.Run()); // the calculator's own cases, these cars among them
    }
}
