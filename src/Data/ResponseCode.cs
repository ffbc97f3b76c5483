namespace MineTra.Data
{
    /// <summary>
    /// Device command results. Success is 0 and the rest follow declaration order, so reordering
    /// changes their values.
    /// </summary>
    public enum ResponseCode
    {
        Success, 
        CrcError,               
        UnsupportedCommand,     
        UnsupportedInCurrentState, 
        WriteErrorMemoryFault,  
        ReadErrorMemoryFault,   
        WriteErrorParameterError, 
        WriteErrorParameterChecksumError, 
        BufferOverflow,        
        PasswordProtected,     
        InvalidPassword,       
        WriteProtected,       
        ModeLocked,            
        InvalidFormat,         
        LocalTerminalDisabled,  
    }
}
