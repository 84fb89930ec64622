using IniFileLib;
using System;
using System.Windows.Forms;
using MelneRa;

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public class EtherCATConfigConfigSlavePreviousPort
{

  private int deviceIdField;

  private bool deviceIdFieldSpecified;

  private EtherCATConfigConfigSlavePreviousPortPort portField;

  private int physAddrField;

  private bool physAddrFieldSpecified;

  private string selectedField;

  public EtherCATConfigConfigSlavePreviousPort()
  {
    this.selectedField = "0";
  }

  /// <remarks/>
  public int DeviceId
  {
    get
    {
      return this.deviceIdField;
    }
    set
    {
      this.deviceIdField = value;
    }
  }

  /// <remarks/>
  [System.Xml.Serialization.XmlIgnoreAttribute()]
  public bool DeviceIdSpecified
  {
    get
    {
      return this.deviceIdFieldSpecified;
    }
    set
    {
      this.deviceIdFieldSpecified = value;
    }
  }

  /// <remarks/>
  public EtherCATConfigConfigSlavePreviousPortPort Port
  {
    get
    {
      return this.portField;
    }
    set
    {
      this.portField = value;
    }
  }

  /// <remarks/>
  public int PhysAddr
  {
    get
    {
      return this.physAddrField;
    }
    set
    {
      this.physAddrField = value;
    }
  }

  /// <remarks/>
  [System.Xml.Serialization.XmlIgnoreAttribute()]
  public bool PhysAddrSpecified
  {
    get
    {
      return this.physAddrFieldSpecified;
    }
    set
    {
      this.physAddrFieldSpecified = value;
    }
  }

  /// <remarks/>
  [System.Xml.Serialization.XmlAttributeAttribute()]
  [System.ComponentModel.DefaultValueAttribute("0")]
  public string Selected
  {
    get
    {
      return this.selectedField;
    }
    set
    {
      this.selectedField = value;
    }
  }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public class EtherCATConfigConfigSlaveHotConnect
{

  private NameType groupNameField;

  private int groupMemberCntField;

  private ECatCmdType[] identifyCmdField;

  /// <remarks/>
  public NameType GroupName
  {
    get
    {
      return this.groupNameField;
    }
    set
    {
      this.groupNameField = value;
    }
  }

  /// <remarks/>
  public int GroupMemberCnt
  {
    get
    {
      return this.groupMemberCntField;
    }
    set
    {
      this.groupMemberCntField = value;
    }
  }

  /// <remarks/>
  [System.Xml.Serialization.XmlElementAttribute("IdentifyCmd")]
  public ECatCmdType[] IdentifyCmd
  {
    get
    {
      return this.identifyCmdField;
    }
    set
    {
      this.identifyCmdField = value;
    }
  }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public class EtherCATConfigConfigSlaveDC
{
  private bool potentialReferenceClockField;

  private bool potentialReferenceClockFieldSpecified;

  private bool referenceClockField;

  private bool referenceClockFieldSpecified;

  private int cycleTime0Field;

  private bool cycleTime0FieldSpecified;

  private int cycleTime1Field;

  private bool cycleTime1FieldSpecified;

  private int shiftTimeField;

  private bool shiftTimeFieldSpecified;

  /// <remarks/>
  public bool PotentialReferenceClock
  {
    get
    {
      return this.potentialReferenceClockField;
    }
    set
    {
      this.potentialReferenceClockField = value;
    }
  }

  /// <remarks/>
  [System.Xml.Serialization.XmlIgnoreAttribute()]
  public bool PotentialReferenceClockSpecified
  {
    get
    {
      return this.potentialReferenceClockFieldSpecified;
    }
    set
    {
      this.potentialReferenceClockFieldSpecified = value;
    }
  }

  /// <remarks/>
  public bool ReferenceClock
  {
    get
    {
      return this.referenceClockField;
    }
    set
    {
      this.referenceClockField = value;
    }
  }

  /// <remarks/>
  [System.Xml.Serialization.XmlIgnoreAttribute()]
  public bool ReferenceClockSpecified
  {
    get
    {
      return this.referenceClockFieldSpecified;
    }
    set
    {
      this.referenceClockFieldSpecified = value;
    }
  }

  /// <remarks/>
  public int CycleTime0
  {
    get
    {
      return this.cycleTime0Field;
    }
    set
    {
      this.cycleTime0Field = value;
    }
  }

  /// <remarks/>
  [System.Xml.Serialization.XmlIgnoreAttribute()]
  public bool CycleTime0Specified
  {
    get
    {
      return this.cycleTime0FieldSpecified;
    }
    set
    {
      this.cycleTime0FieldSpecified = value;
    }
  }

  /// <remarks/>
  public int CycleTime1
  {
    get
    {
      return this.cycleTime1Field;
    }
    set
    {
      this.cycleTime1Field = value;
    }
  }

  /// <remarks/>
  [System.Xml.Serialization.XmlIgnoreAttribute()]
  public bool CycleTime1Specified
  {
    get
    {
      return this.cycleTime1FieldSpecified;
    }
    set
    {
      this.cycleTime1FieldSpecified = value;
    }
  }

  /// <remarks/>
  public int ShiftTime
  {
    get
    {
      return this.shiftTimeField;
    }
    set
    {
      this.shiftTimeField = value;
    }
  }

  /// <remarks/>
  [System.Xml.Serialization.XmlIgnoreAttribute()]
  public bool ShiftTimeSpecified
  {
    get
    {
      return this.shiftTimeFieldSpecified;
    }
    set
    {
      this.shiftTimeFieldSpecified = value;
    }
  }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public class EtherCATConfigConfigCyclic
{

  private string commentField;

  private int cycleTimeField;

  private bool cycleTimeFieldSpecified;

  private int priorityField;

  private bool priorityFieldSpecified;

  private string taskIdField;

  private EtherCATConfigConfigCyclicFrame[] frameField;

  /// <remarks/>
  public string Comment
  {
    get
    {
      return this.commentField;
    }
    set
    {
      this.commentField = value;
    }
  }

  /// <remarks/>
  public int CycleTime
  {
    get
    {
      return this.cycleTimeField;
    }
    set
    {
      this.cycleTimeField = value;
    }
  }

  /// <remarks/>
  [System.Xml.Serialization.XmlIgnoreAttribute()]
  public bool CycleTimeSpecified
  {
    get
    {
      return this.cycleTimeFieldSpecified;
    }
    set
    {
      this.cycleTimeFieldSpecified = value;
    }
  }

  /// <remarks/>
  public int Priority
  {
    get
    {
      return this.priorityField;
    }
    set
    {
      this.priorityField = value;
    }
  }

  /// <remarks/>
  [System.Xml.Serialization.XmlIgnoreAttribute()]
  public bool PrioritySpecified
  {
    get
    {
      return this.priorityFieldSpecified;
    }
    set
    {
      this.priorityFieldSpecified = value;
    }
  }

  /// <remarks/>
  public string TaskId
  {
    get
    {
      return this.taskIdField;
    }
    set
    {
      this.taskIdField = value;
    }
  }

  /// <remarks/>
  [System.Xml.Serialization.XmlElementAttribute("Frame")]
  public EtherCATConfigConfigCyclicFrame[] Frame
  {
    get
    {
      return this.frameField;
    }
    set
    {
      this.frameField = value;
    }
  }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public class EtherCATConfigConfigCyclicFrame
{

  private string commentField;

  private EtherCATConfigConfigCyclicFrameCmd[] cmdField;

  /// <remarks/>
  public string Comment
  {
    get
    {
      return this.commentField;
    }
    set
    {
      this.commentField = value;
    }
  }

  /// <remarks/>
  [System.Xml.Serialization.XmlElementAttribute("Cmd")]
  public EtherCATConfigConfigCyclicFrameCmd[] Cmd
  {
    get
    {
      return this.cmdField;
    }
    set
    {
      this.cmdField = value;
    }
  }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public class EtherCATConfigConfigCyclicFrameCmd
{

  private EtherCATConfigConfigCyclicFrameCmdState[] stateField;

  private string commentField;

  private int cmdField;

  private int[] itemsField;

  private ItemsChoiceType2[] itemsElementNameField;

  private object itemField;

  private int cntField;

  private bool cntFieldSpecified;

  private int inputOffsField;

  private int outputOffsField;

  private CopyInfosTypeCopyInfo[] copyInfosField;

  /// <remarks/>
  [System.Xml.Serialization.XmlElementAttribute("State")]
  public EtherCATConfigConfigCyclicFrameCmdState[] State
  {
    get
    {
      return this.stateField;
    }
    set
    {
      this.stateField = value;
    }
  }

  /// <remarks/>
  public string Comment
  {
    get
    {
      return this.commentField;
    }
    set
    {
      this.commentField = value;
    }
  }

  /// <remarks/>
  public int Cmd
  {
    get
    {
      return this.cmdField;
    }
    set
    {
      this.cmdField = value;
    }
  }

  /// <remarks/>
  [System.Xml.Serialization.XmlElementAttribute("Addr", typeof(int))]
  [System.Xml.Serialization.XmlElementAttribute("Ado", typeof(int))]
  [System.Xml.Serialization.XmlElementAttribute("Adp", typeof(int))]
  [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemsElementName")]
  public int[] Items
  {
    get
    {
      return this.itemsField;
    }
    set
    {
      this.itemsField = value;
    }
  }

  /// <remarks/>
  [System.Xml.Serialization.XmlElementAttribute("ItemsElementName")]
  [System.Xml.Serialization.XmlIgnoreAttribute()]
  public ItemsChoiceType2[] ItemsElementName
  {
    get
    {
      return this.itemsElementNameField;
    }
    set
    {
      this.itemsElementNameField = value;
    }
  }

  /// <remarks/>
  [System.Xml.Serialization.XmlElementAttribute("Data", typeof(byte[]), DataType = "hexBinary")]
  [System.Xml.Serialization.XmlElementAttribute("DataLength", typeof(int))]
  public object Item
  {
    get
    {
      return this.itemField;
    }
    set
    {
      this.itemField = value;
    }
  }

  /// <remarks/>
  public int Cnt
  {
    get
    {
      return this.cntField;
    }
    set
    {
      this.cntField = value;
    }
  }

  /// <remarks/>
  [System.Xml.Serialization.XmlIgnoreAttribute()]
  public bool CntSpecified
  {
    get
    {
      return this.cntFieldSpecified;
    }
    set
    {
      this.cntFieldSpecified = value;
    }
  }

  /// <remarks/>
  public int InputOffs
  {
    get
    {
      return this.inputOffsField;
    }
    set
    {
      this.inputOffsField = value;
    }
  }

  /// <remarks/>
  public int OutputOffs
  {
    get
    {
      return this.outputOffsField;
    }
    set
    {
      this.outputOffsField = value;
    }
  }

  /// <remarks/>
  [System.Xml.Serialization.XmlArrayItemAttribute("CopyInfo", IsNullable = false)]
  public CopyInfosTypeCopyInfo[] CopyInfos
  {
    get
    {
      return this.copyInfosField;
    }
    set
    {
      this.copyInfosField = value;
    }
  }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public class CopyInfosTypeCopyInfo
{

  private string srcBitOffsField;

  private string dstBitOffsField;

  private string bitSizeField;

  /// <remarks/>
  public string SrcBitOffs
  {
    get
    {
      return this.srcBitOffsField;
    }
    set
    {
      this.srcBitOffsField = value;
    }
  }

  /// <remarks/>
  public string DstBitOffs
  {
    get
    {
      return this.dstBitOffsField;
    }
    set
    {
      this.dstBitOffsField = value;
    }
  }

  /// <remarks/>
  public string BitSize
  {
    get
    {
      return this.bitSizeField;
    }
    set
    {
      this.bitSizeField = value;
    }
  }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public class EtherCATConfigConfigProcessImage
{
  private EtherCATConfigConfigProcessImageInputs inputsField;

  private EtherCATConfigConfigProcessImageOutputs outputsField;

  /// <remarks/>
  public EtherCATConfigConfigProcessImageInputs Inputs
  {
    get
    {
      return this.inputsField;
    }
    set
    {
      this.inputsField = value;
    }
  }

  /// <remarks/>
  public EtherCATConfigConfigProcessImageOutputs Outputs
  {
    get
    {
      return this.outputsField;
    }
    set
    {
      this.outputsField = value;
    }
  }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public class EtherCATConfigConfigProcessImageInputs
{

  private int byteSizeField;

  private VariableType[] variableField;

  /// <remarks/>
  public int ByteSize
  {
    get
    {
      return this.byteSizeField;
    }
    set
    {
      this.byteSizeField = value;
    }
  }

  /// <remarks/>
  [System.Xml.Serialization.XmlElementAttribute("Variable")]
  public VariableType[] Variable
  {
    get
    {
      return this.variableField;
    }
    set
    {
      this.variableField = value;
    }
  }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public class EtherCATConfigConfigProcessImageOutputs
{

  private int byteSizeField;

  private VariableType[] variableField;

  /// <remarks/>
  public int ByteSize
  {
    get
    {
      return this.byteSizeField;
    }
    set
    {
      this.byteSizeField = value;
    }
  }

  /// <remarks/>
  [System.Xml.Serialization.XmlElementAttribute("Variable")]
  public VariableType[] Variable
  {
    get
    {
      return this.variableField;
    }
    set
    {
      this.variableField = value;
    }
  }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public enum EtherCATConfigConfigSlavePreviousPortPort
{

  /// <remarks/>
  A,

  /// <remarks/>
  B,

  /// <remarks/>
  C,

  /// <remarks/>
  D,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public enum EtherCATConfigConfigCyclicFrameCmdState
{

  /// <remarks/>
  INIT,

  /// <remarks/>
  PREOP,

  /// <remarks/>
  SAFEOP,

  /// <remarks/>
  OP,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema = false)]
public enum ItemsChoiceType2
{

  /// <remarks/>
  Addr,

  /// <remarks/>
  Ado,

  /// <remarks/>
  Adp,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public class NameType
{

  private string valueField;

  /// <remarks/>
  [System.Xml.Serialization.XmlTextAttribute()]
  public string Value
  {
    get
    {
      return this.valueField;
    }
    set
    {
      this.valueField = value;
    }
  }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public class ECatCmdType
{

  private int cmdField;

  private int adpField;

  private int adoField;

  /// <remarks/>
  public int Cmd
  {
    get
    {
      return this.cmdField;
    }
    set
    {
      this.cmdField = value;
    }
  }

  /// <remarks/>
  public int Adp
  {
    get
    {
      return this.adpField;
    }
    set
    {
      this.adpField = value;
    }
  }

  /// <remarks/>
  public int Ado
  {
    get
    {
      return this.adoField;
    }
    set
    {
      this.adoField = value;
    }
  }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public class VariableType
{

  private string nameField;

  private string dataTypeField;

  private int bitSizeField;

  private int bitOffsField;

  /// <remarks/>
  public string Name
  {
    get
    {
      return this.nameField;
    }
    set
    {
      this.nameField = value;
    }
  }

  /// <remarks/>
  public string DataType
  {
    get
    {
      return this.dataTypeField;
    }
    set
    {
      this.dataTypeField = value;
    }
  }

  /// <remarks/>
  public int BitSize
  {
    get
    {
      return this.bitSizeField;
    }
    set
    {
      this.bitSizeField = value;
    }
  }

  /// <remarks/>
  public int BitOffs
  {
    get
    {
      return this.bitOffsField;
    }
    set
    {
      this.bitOffsField = value;
    }
  }
}
