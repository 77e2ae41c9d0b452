<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="text"/>
  <xsl:template match="/Table">CREATE TABLE <xsl:value-of select="Name"/> (<xsl:for-each select="Columns/Column">
      <xsl:if test="position()>1">,</xsl:if>
      <xsl:text>&#10;    </xsl:text><xsl:value-of select="Name"/><xsl:text> </xsl:text><xsl:call-template name="type"/>
      <xsl:if test="DefaultValue!=''"> DEFAULT <xsl:value-of select="DefaultValue"/></xsl:if>
      <xsl:if test="Nullable='false'"> NOT NULL</xsl:if>
    </xsl:for-each>
    <xsl:if test="Columns/Column[IsPrimaryKey='true']">,
    CONSTRAINT PK_<xsl:value-of select="Name"/> PRIMARY KEY (<xsl:for-each select="Columns/Column[IsPrimaryKey='true']"><xsl:value-of select="Name"/><xsl:if test="position()!=last()">, </xsl:if></xsl:for-each>)</xsl:if>
);
<xsl:if test="Description!=''">COMMENT ON TABLE <xsl:value-of select="Name"/> IS '<xsl:value-of select="Description"/>';
</xsl:if>
    <xsl:for-each select="Columns/Column[Description!='']">COMMENT ON COLUMN <xsl:value-of select="/Table/Name"/>.<xsl:value-of select="Name"/> IS '<xsl:value-of select="Description"/>';
</xsl:for-each>
  </xsl:template>
  <xsl:template name="type">
    <xsl:value-of select="DataType"/>
    <xsl:choose>
      <xsl:when test="DataType='VARCHAR2' or DataType='CHAR' or DataType='RAW'">(<xsl:value-of select="Length"/>)</xsl:when>
      <xsl:when test="DataType='NVARCHAR2' or DataType='NCHAR'">(<xsl:value-of select="Length div 2"/>)</xsl:when>
      <xsl:when test="DataType='NUMBER' and Precision>0">(<xsl:value-of select="Precision"/>,<xsl:value-of select="Scale"/>)</xsl:when>
    </xsl:choose>
  </xsl:template>
</xsl:stylesheet>
