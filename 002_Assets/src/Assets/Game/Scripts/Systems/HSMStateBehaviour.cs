using UnityEngine;
using System.Collections.Generic;


// HSMStateBehaviour - base class for any classes which exposes states and methods for the game code


public abstract class HSMStateBehaviour : MonoBehaviour, IHSMStateBehaviour
{
	protected HSMState m_state;

	/// <summary>
	/// These chunks of code are not declared in a function in order to allow
	/// access to variables like s_typeDataConversionMappings for iOS Assembly stripping
	/// </summary>
	#region Static State Conversion Defines
	private static Dictionary<System.Type, System.Func<string,object>> s_typeDataConversionMappings = null;

	static private object ConvertFloat(string inString)
	{
		float result;
		return (float.TryParse(inString, out result) ? result : (float?)null);
	}
	
	static private object ConvertInt(string inString)
	{
		int result;
		return (int.TryParse(inString, out result) ? result : (int?)null);
	}
	
	static private object ConvertToString(string inString)
	{
		return (string)inString;
	}
	
	static private object ConvertBool(string inString)
	{
		bool result;
		return (bool.TryParse(inString, out result) ? result : (bool?)null);		
	}
	
	static private System.Type ConvertType(string inString)
	{
		try
		{
			System.Type result = System.Type.GetType(inString);
			return result;
		}
		catch
		{
			// return null if there is a failure converting the string
			return null;
		}
	}
	


	static private object ConvertEnum(System.Type enumType, string inString)
	{
		try
		{
			object enumResult = System.Enum.Parse(enumType, inString, true);
			return enumResult;
		}
		catch
		{
			DebugUtils.FatalAssert("You have attempted to get a static state as an enum, and it is not a member of that enum.");
		}
		
		return null;
	}
	#endregion




	static public void PopulateConversionMappings()
	{
		if(s_typeDataConversionMappings != null)
			return;
		
		s_typeDataConversionMappings = new Dictionary<System.Type, System.Func<string,object>>();
		s_typeDataConversionMappings[typeof(float)]     = ConvertFloat;
		s_typeDataConversionMappings[typeof(int)]       = ConvertInt;
		s_typeDataConversionMappings[typeof(bool)]      = ConvertBool;
		s_typeDataConversionMappings[typeof(System.Type)] = ConvertType;
		s_typeDataConversionMappings[typeof(string)]    = ConvertToString;
	}	
	

	public void BindToState(HSMState state)
	{
		m_state = state;
	}
	
	public void UnbindState()
	{
		m_state = null;
	}
	
	protected HSMState GetBoundState()
	{
		return m_state;
	}
	
	protected bool StateRequestExit()
	{
		return StateRequestExit(HsmExitReason.Normal);
	}

	protected bool StateRequestExit(int linkPoint)
	{
	    if(m_state != null)
		    return m_state.RequestExit(linkPoint);
		
		return false;
	}
	
	protected bool StateRequestExit(string linkPointAlias)
	{
		if(m_state != null)
			return m_state.RequestExit(linkPointAlias);
		
		return false;
	}
	    

	protected string GetStaticState(string key)
	{
	    if(m_state != null && m_state.StaticState != null)
	    {
	        HSMDataPair result = m_state.StaticState.Find(s => s.Key == key);
	        if(result != null)
	            return result.Value;
	    }
	    
	    return null;
	}
	
	protected bool HasStaticStateKey(string key)
	{
		HSMDataPair result = m_state.StaticState.Find(s => s.Key == key);
		return result != null;
	}

    protected T GetStaticStateSafe<T>(string key, T defaultValue)
    {
        if(m_state != null && m_state.StaticState != null)
        {
            HSMDataPair result = m_state.StaticState.Find(s => s.Key == key);
            if(result != null)
            {
				PopulateConversionMappings();

				System.Func<string, object> conversionFunction;
                System.Type T_Type = typeof(T);

                // use conversion methods, if available. Otherwise, first test to see if its an enum and do a special conversion
                // if that fails, throw an error saying so
                if( s_typeDataConversionMappings.TryGetValue(T_Type, out conversionFunction ) )
                {
                    object conversion = conversionFunction(result.Value); 
                    if(conversion != null)
                        return (T)conversion;
                }
                else if( T_Type.IsEnum )
                {
                    object enumResult = ConvertEnum(T_Type, result.Value);
                    if(enumResult != null)
                        return (T)enumResult;
                }
                else
				{
					DebugUtils.FatalAssert("Type conversion for specified type ({0}) is not defined when assembly stripping is enabled. Either turn off assembly stripping and undef the define in this file, define a conversion, or use GetStaticState and convert directly", T_Type);
				}
            }
        }
        
        return defaultValue;
    }
    
    /// <summary>
    /// This function attempts to cast this class into an IStateDataContext. If it fails, it traverses up the
    /// current state hierarchy to find an IStateDataContext to use.
    /// </summary>
    /// <returns>
    /// An IStateDataContext object which will be either valid or null.
    /// </returns>
    protected IHSMStateDataContext GetDataProvider()
    {
        // find the context to use for referencing data via wildcards
        IHSMStateDataContext context = this as IHSMStateDataContext;
        HSMState currRef = m_state;
        
        while (context == null && currRef != null)
        {
            // try to cast to an IStateDataContext to see if the currently examined entity is a context
            context = currRef.LoadedBehaviour as IHSMStateDataContext;
            currRef = currRef.ParentState;
        }
        
        return context;
    }
}
