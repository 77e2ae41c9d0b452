<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="text"/>
  <xsl:template match="/Table">
    <xsl:for-each select="Columns/Column[IsPrimaryKey='false' and AutoIncrement='false']">ALTER TABLE [<xsl:value-of select="/Table/Name"/>] ALTER COLUMN [<xsl:value-of select="Name"/>] <xsl:value-of select="ColumnType"/>;
</xsl:for-each>
  </xsl:template>
</xsl:stylesheet>
